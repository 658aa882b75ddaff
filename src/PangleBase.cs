/// <summary>
/// Abstract holder for SDK initialization delegate types and a version constant.
/// </summary>
public abstract class PangleBase
{
    public delegate void PangleInitializeCallBack(bool success, string message);

    public delegate void InitializeSDK(PangleInitializeCallBack callback);

    public const string PangleSdkVersion = "3.5.0.0";
}
