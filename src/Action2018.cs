/*
 * Ties Request2018Pack and Response2018Pack to the JoinEliteWithPhone action id.
 */
using Gun.MessagePack;

public class Action2018 : ActionTemplate<Request2018Pack, Response2018Pack>
{
    public Action2018()
        : base(ActionType.JoinEliteWithPhone)
    {
    }

    public override void SetTVCode(ActionParam actionParam)
    {
        // Throws if the request value is not a Request2018Pack. A null value fails on the next
        // line.
        Request2018Pack pack = (Request2018Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
