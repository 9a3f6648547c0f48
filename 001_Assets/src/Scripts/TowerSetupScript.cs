using UnityEngine;
[System.Serializable]
public class BrickData
{
    public int id;
    public int layerIndex;
    public int row;
    public int edge;
    public int thickness;
    public int load;
    public GameObject obj;
    public GameObject objRender;
    public GameObject boostObj;
}
[System.Serializable]
public class LayerData
{
    public int id;		
    public bool usingApprox = false;
    public bool superApprox = false;
    public bool hasCentreBrick = false;		
    public LayerData parentLayer;
    public int superTop = 0;
    public int approxChildren = 0;
    public int approxTicks = 0;
    public int brickCount;
    public BrickData brickMaster;
    public Vector3 boxMin; 
    public Vector3 boxMax;
    public Vector3 boxCentre;
    public BrickData[] bricks;
    public bool[] slots;
    public float prevVelMagSqr;
    public float curVelMagSqr;
    public float defaultStaticFrict;
    public float defaultDynamicFrict;
    public float accel;
    public bool collapse = false;
    public float ad;
}
