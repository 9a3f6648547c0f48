/*
 * Two empty reward and achievement stubs; calling either has no effect.
 */
using UnityEngine;

	public class KiipLibPlugin : MonoBehaviour
	{
	public static void PresentReward() {}
	public static void UnlockAchievement() {}
	}
