using System.Collections;
using System.Threading.Tasks;

/// <summary>
/// Yielded from a coroutine, it keeps the coroutine waiting, a frame at a time, until the task has
/// finished (completed, faulted or cancelled).
/// </summary>
public class WaitForTaskCompletion : IEnumerator
{
	Task task;

	public WaitForTaskCompletion(Task task)
	{
		this.task = task;
	}

	public object Current {
		get { return null; }
	}

	public bool MoveNext()
	{
		return !task.IsCompleted;
	}

	public void Reset()
	{
	}
}
