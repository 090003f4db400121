using Gun.MessagePack;

/// <summary>
/// Stamps the game's TCode and VCode into the request pack before it is serialized.
/// </summary>
public class Action2002 : ActionTemplate<Request2002Pack, Response2002Pack>
{
    public Action2002()
        : base(ActionType.GetAffiche)
    {
    }

    /// <summary>
    /// Throws InvalidCastException unless the parameter value is a Request2002Pack.
    /// </summary>
    public override void SetTVCode(ActionParam actionParam)
    {
        Request2002Pack pack = (Request2002Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
