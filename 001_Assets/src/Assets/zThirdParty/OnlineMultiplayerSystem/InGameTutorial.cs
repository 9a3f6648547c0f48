/*
 * An empty component; its only member, Main, does nothing.
 */
using UnityEngine;

[System.Serializable]
public class InGameTutorial : MonoBehaviour {

	public virtual void  Main (){}
}
