// Plain stand-in for the MoPub SDK's version base class (not the real SDK).
public abstract class Version
{
    public abstract string Number { get; }
}
