using Gun.MessagePack;

/// <summary>
/// Stamps the game's TCode and VCode into the request pack before it is serialized.
/// </summary>
public class Action2014 : ActionTemplate<Request2014Pack, Response2014Pack>
{
    public Action2014()
        : base(ActionType.GetNationalReward)
    {
    }

    /// <summary>
    /// Throws InvalidCastException unless the parameter value is a Request2014Pack.
    /// </summary>
    public override void SetTVCode(ActionParam actionParam)
    {
        Request2014Pack pack = (Request2014Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
