namespace Quarivio
{
    /// <summary>
    /// Second order spherical harmonics of one light probe: 9 coefficients for each of r, g and b.
    /// </summary>
    [System.Serializable]
    public class SH2
    {
        public float[] coefficients = new float[27];

        public SH2 Duplicate()
        {
            SH2 copy = new SH2();
            copy.coefficients = (float[])coefficients.Clone();
            return copy;
        }
    }
}
