using Gun.MessagePack;

/// <summary>
/// Stamps the game's TCode and VCode into the request pack before it is serialized.
/// </summary>
public class Action2006 : ActionTemplate<Request2006Pack, Response2006Pack>
{
    public Action2006()
        : base(ActionType.GameRankListNew)
    {
    }

    /// <summary>
    /// Throws InvalidCastException unless the parameter value is a Request2006Pack.
    /// </summary>
    public override void SetTVCode(ActionParam actionParam)
    {
        Request2006Pack pack = (Request2006Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
