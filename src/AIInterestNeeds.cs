/// <summary>
/// Needs an interest advertiser can serve: bit i is need index i; NUM_NEEDS is the count.
/// </summary>
public enum AIInterestNeeds
{
    NONE      = 0,
    ART       = 1 << 0,
    COMFORT   = 1 << 1,
    FOOD      = 1 << 2,
    NUM_NEEDS = 3
}
