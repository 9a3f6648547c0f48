/*
 * Every frame, sets the MasterCamera on the same object to a fixed distance, heading, height and
 * zero pitch, with the focal point at camera height.
 */
using UnityEngine;

[System.Serializable]
public class WoodSelectCam : MonoBehaviour
{
	public MasterCamera camMaster;

	public virtual void Awake ()
	{
		camMaster = (MasterCamera)GetComponent (typeof(MasterCamera));
	}

	//--------

	public virtual void Update ()
	{
		camMaster.camDestDistance = 12.0f;
		camMaster.camDestHeading = 200;
		camMaster.camDestPosition.y = 5.22f;
		camMaster.camDestFocalPoint.y = camMaster.camDestPosition.y;
		camMaster.camDestPitch = 0;
	}
}
