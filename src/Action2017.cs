/*
 * Binds the 2017 request and response packs to the GetShareReward action. SetTVCode copies the
 * global game TCode and VCode into the request pack.
 */
using Gun.MessagePack;

public class Action2017 : ActionTemplate<Request2017Pack, Response2017Pack>
{
	public Action2017() : base(ActionType.GetShareReward)
	{
	}

	public override void SetTVCode(ActionParam actionParam)
	{
		Request2017Pack request2017Pack = (Request2017Pack)actionParam.GetValue();
		request2017Pack.TCode = Global.Instance.GameTCode;
		request2017Pack.VCode = Global.Instance.GameVCode;
	}
}
