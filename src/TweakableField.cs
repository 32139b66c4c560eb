/*
 * Attribute marking a field as tweakable, storing in a flag set whether its value is shared by all
 * instances; isSharedAmongAllInstances tests the SHARED bit.
 */
using System;

[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
sealed class TweakableField : Attribute
{
    public enum Options
    {
        DEFAULT                 = 0,
        SHARED                  = 2
    }

    private readonly Options options;

    public TweakableField(Options options = Options.DEFAULT)
    {
        this.options = options;
    }

    public TweakableField(bool sharedAmongAllInstances)
    {
        options = Options.DEFAULT;
        if(sharedAmongAllInstances) options |= Options.SHARED;
    }

    public bool isSharedAmongAllInstances { get { return (options & Options.SHARED) == Options.SHARED; } }
}
