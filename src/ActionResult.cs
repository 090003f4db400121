/// <summary>
/// Reuses ActionParam's two modes; the value constructor wraps a decoded response.
/// </summary>
public class ActionResult:ActionParam
{
    public ActionResult() : base()
    {
    }

    public ActionResult(object value) : base(value)
    {
    }
}
