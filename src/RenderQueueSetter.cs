/*
 * On Awake, gives each group's queue value to every non-null material in that group, then removes
 * this component.
 */
using UnityEngine;

public class RenderQueueSetter : MonoBehaviour {
	
	private static bool queuesSet = false;
	
	public QueueGroup[] queueGroups;

	void Awake () {
		if(queuesSet)
		{
			Destroy(this);
			return;
		}
		
		for(int i = 0; i < queueGroups.Length; i++)
		{
			QueueGroup qGroup = queueGroups[i];
			for(int j = 0; j < qGroup.materials.Length; j++)
			{
				if(qGroup.materials[j] != null)
					qGroup.materials[j].renderQueue = qGroup.queue;
			}
		}
		
		Destroy(this);
	}
	
	/// <summary>
	/// Serializable so that groups of queue values and materials can be filled in from the
	/// Inspector.
	/// </summary>
	[System.Serializable]
	public class QueueGroup
	{
		public int queue;
		public Material[] materials;
	}
}
