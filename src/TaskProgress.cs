/// <summary>
/// Progress states of a task as read from Task.ProgressStatus(): a task not yet done keeps its
/// mission from counting as done.
/// </summary>
public static class TaskProgress
{
	public const Task.ConfirmStatus Failed = Task.ConfirmStatus.New;
}
