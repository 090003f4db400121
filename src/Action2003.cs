/*
 * Ties action id 2003 to the Request2003Pack and Response2003Pack types.
 */
using Gun.MessagePack;

public class Action2003 : ActionTemplate<Request2003Pack, Response2003Pack>
{
	public Action2003() : base(ActionType.Login)
	{
	}

	public override void SetTVCode(ActionParam actionParam)
	{
		// The cast fails with InvalidCastException if the parameter holds any other type.
		Request2003Pack request2003Pack = (Request2003Pack)actionParam.GetValue();
		request2003Pack.TCode = Global.Instance.GameTCode;
		request2003Pack.VCode = Global.Instance.GameVCode;
	}
}
