using Gun.MessagePack;

/// <summary>
/// Stamps the game's TCode and VCode into the request pack before it is serialized.
/// </summary>
public class Action2008 : ActionTemplate<Request2008Pack, Response2008Pack>
{
    public Action2008()
        : base(ActionType.Checkin)
    {
    }

    /// <summary>
    /// Throws InvalidCastException unless the parameter value is a Request2008Pack.
    /// </summary>
    public override void SetTVCode(ActionParam actionParam)
    {
        Request2008Pack pack = (Request2008Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
