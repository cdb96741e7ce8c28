/// <summary>
/// Reports a fixed SDK version string through the Number override of the Version base class.
/// </summary>
public class MoPubSDKVersion : Version
{
    private const string _number = "5.4.0";

    public override string Number
    {
        get { return _number; }
    }
}
