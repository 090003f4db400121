/*
 * Ties Request7001Pack and Response7001Pack to the RefreshLevelTaskFinish action id.
 */
using Gun.MessagePack;

public class Action7001 : ActionTemplate<Request7001Pack, Response7001Pack>
{
    public Action7001()
        : base(ActionType.RefreshLevelTaskFinish)
    {
    }

    public override void SetTVCode(ActionParam actionParam)
    {
        // Throws if the request value is not a Request7001Pack. A null value fails on the next
        // line.
        Request7001Pack pack = (Request7001Pack)actionParam.GetValue();
        pack.TCode = Global.Instance.GameTCode;
        pack.VCode = Global.Instance.GameVCode;
    }
}
