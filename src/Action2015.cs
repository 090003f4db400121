using Gun.MessagePack;

/// <summary>
/// Stamps the game's TCode and VCode into the request pack before it is serialized.
/// </summary>
public class Action2015 : ActionTemplate<Request2015Pack, Response2015Pack>
{
    public Action2015()
        : base(ActionType.GetEliteReward)
    {
    }

    /// <summary>
    /// Throws InvalidCastException unless the parameter value is a Request2015Pack.
    /// </summary>
    public override void SetTVCode(ActionParam actionParam)
    {
        Request2015Pack pack = (Request2015Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
