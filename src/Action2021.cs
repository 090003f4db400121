/*
 * Ties Request2021Pack and Response2021Pack to the UpdateBuyCurrencyMulti action id.
 */
using Gun.MessagePack;

public class Action2021 : ActionTemplate<Request2021Pack, Response2021Pack>
{
    public Action2021()
        : base(ActionType.UpdateBuyCurrencyMulti)
    {
    }

    public override void SetTVCode(ActionParam actionParam)
    {
        // Throws if the request value is not a Request2021Pack. A null value fails on the next
        // line.
        Request2021Pack pack = (Request2021Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
