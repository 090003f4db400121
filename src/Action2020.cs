/*
 * Ties Request2020Pack and Response2020Pack to the RechargeInf action id.
 */
using Gun.MessagePack;

public class Action2020 : ActionTemplate<Request2020Pack, Response2020Pack>
{
    public Action2020()
        : base(ActionType.RechargeInf)
    {
        
    }

    public override void SetTVCode(ActionParam actionParam)
    {
        // Throws if the request value is not a Request2020Pack. A null value fails on the next
        // line.
        Request2020Pack pack = (Request2020Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
