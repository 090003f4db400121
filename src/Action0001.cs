/// <summary>
/// Action id 1 writes no parameters and decodes nothing.
/// </summary>
public class Action0001 : BaseAction
{
   
    public Action0001(): base(1)
	{
	}

	
	/// <summary>
	/// 编码请求数据
	/// </summary>
	/// <param name="writer">输入io流</param>
	protected override void SendParameter(NetWriter writer, ActionParam actionParam)
	{
	}
	
	/// <summary>
	/// 请求头结果
	/// </summary>
	protected override void DecodePackage(NetReader reader)
	{
	}
	
	/// <summary>
	/// 返回成功的数据
	/// </summary>
	/// <returns>The action result.</returns>
	public override ActionResult GetResponseData()
	{
	    // Callers always get null here and must not dereference it.
	    return null;
	}
}
