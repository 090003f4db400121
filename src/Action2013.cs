/*
 * Ties action id 2013 to its request and response packs.
 */
using Gun.MessagePack;

public class Action2013 : ActionTemplate<Request2013Pack, Response2013Pack>
{
	public Action2013() : base(ActionType.SendStageResult)
	{
	}

	public override void SetTVCode(ActionParam actionParam)
	{
		Request2013Pack request2013Pack = (Request2013Pack)actionParam.GetValue();
		// Overwrites any codes already in the pack with Global's values at call time.
		request2013Pack.TCode = Global.Instance.GameTCode;
		request2013Pack.VCode = Global.Instance.GameVCode;
	}
}
