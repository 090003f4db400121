/*
 * Ties Request5005Pack and Response5005Pack to the GetGiftCode action id.
 */
using Gun.MessagePack;

public class Action5005 : ActionTemplate<Request5005Pack, Response5005Pack>
{
    public Action5005()
        : base(ActionType.GetGiftCode)
    {
    }

    public override void SetTVCode(ActionParam actionParam)
    {
        // Throws if the request value is not a Request5005Pack. A null value fails on the next
        // line.
        Request5005Pack pack = (Request5005Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
