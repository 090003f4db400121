/*
 * Ties Request2019Pack and Response2019Pack to the JoinNationalWithPhone action id.
 */
using Gun.MessagePack;

public class Action2019 : ActionTemplate<Request2019Pack, Response2019Pack>
{
    public Action2019()
        : base(ActionType.JoinNationalWithPhone)
    {
    }

    public override void SetTVCode(ActionParam actionParam)
    {
        // Throws if the request value is not a Request2019Pack. A null value fails on the next
        // line.
        Request2019Pack pack = (Request2019Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
