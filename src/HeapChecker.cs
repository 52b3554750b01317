/*
 * Logs Mono garbage-collected heap usage once per second while the component is enabled. It calls
 * runtime functions linked into the executable through __Internal.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

// Just demonstrates the methods available from the Mono runtime
public class HeapChecker : MonoBehaviour
{
	[DllImport("__Internal")]
	private static extern long mono_gc_get_used_size();
	
	[DllImport("__Internal")]
	private static extern long mono_gc_get_heap_size();
	
	private long previousMemUsed;
	private long memUsed;

	void Start()
	{

	}

	void OnEnable()
	{
		StartCoroutine(CheckUsage());
	}

	void OnDisable()
	{
		// Stopping all coroutines ends the endless CheckUsage loop; enabling the component again
		// starts a new one.
		StopAllCoroutines();
	}

	void OnLevelWasLoaded(int iLevel) {
	}

	public IEnumerator CheckUsage()
	{
		while (true)
		{
			long memUsed = mono_gc_get_used_size();
			long heapSize = mono_gc_get_heap_size();
			// Used size as a percentage of heap size: 30 MB used of a 40 MB heap gives 75.
			float percentageMemUsed = (float)memUsed/(float)heapSize * 100;
			previousMemUsed = memUsed;
			
			Debug.Log("mem used: " + memUsed + " percentage: " + percentageMemUsed);
			
			yield return new WaitForSeconds(1);
		}
	}

	void Update(){

	}
}
