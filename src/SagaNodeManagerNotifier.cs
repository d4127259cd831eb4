/*
 * Forwards a UI dismissal of the all-complete message to SagaNodesManager.
 */
using UnityEngine;

public class SagaNodeManagerNotifier : MonoBehaviour
{
	public void AllCompleteMessageDismissed()
	{
		SagaNodesManager.AllCompleteMessageDismissed();
	}
}
