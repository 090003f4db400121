/*
 * A Mission holds a fixed number of task slots, each naming a prototype task with a base amount
 * and skip cost. InitClone turns every filled slot into its own copy of the prototype, scales the
 * amount by the loop count and gives it a key built from the mission name, slot index and task
 * name. ResetAllTasks later resets those copies with the current loop.
 */
using UnityEngine;

[System.Serializable]
public class Mission : ScriptableObject
{
	public static int tasksPerMission = 3;
	[System.NonSerialized]
	public int missionIndex = 0;
	[SerializeField]
	public string displayMissionName = "mission";
	[SerializeField]
	public TaskInstance[] taskInstances = new TaskInstance[tasksPerMission];

	[System.NonSerialized]
	public TaskWithAmount[] tasks = new TaskWithAmount[tasksPerMission];

	public void InitClone(int loopMultiplier = 0)
	{
		// Reads exactly tasksPerMission slots, so taskInstances needs at least that many entries.
		for(int i=0; i < Mission.tasksPerMission; i++)
		{
			var instance = taskInstances[i];
			var proto = instance.task;


			// An empty task slot leaves tasks[i] null, and ResetAllTasks then skips that
			// slot.
			if(proto == null)
				continue;


			// The copy is changed below, which leaves the shared prototype asset untouched.
			var task = Object.Instantiate(proto) as TaskWithAmount;


			if(task == null)
				continue;

			// Instantiate adds "(Clone)" to the name, so the prototype name is restored and the
			// key stays stable.
			task.name = proto.name;
			// For example, base amount 5, increaseAmount 2 and loopMultiplier 3 give 5 + 2*3 = 11.
			task.amount = instance.amount + (proto.increaseAmount * loopMultiplier);
			task.skipCost = instance.skipCost;
			// For example, mission "m1", slot 0 and task "kill" give "m1_0_kill", the key that
			// Task uses to store its status.
			task.key = this.name + "_" + i + "_" + task.name;


			tasks[i] = task;
		}
    }

	public void ResetAllTasks()
	{
		var loop = TaskManager.DataBase.Loop;

		for(int i=0; i < Mission.tasksPerMission; i++)
        {
			if(tasks[i] != null)
				tasks[i].Reset(loop);
		}
	}

	[System.Serializable]
	public class TaskInstance
	{
		public TaskWithAmount task;
		public int amount = 1;
		public int skipCost = 1;
	}
}
