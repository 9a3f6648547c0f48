/*
 * Draws short flashes that grow and fade over the top layers of a tower, each in one of four fixed
 * colours. Awake finds the objects it works with, builds an open four-walled box mesh and makes
 * four flash slots. SetParams fills the first count slots from the tower's top layers and enables
 * the component. Update then draws each active flash every frame with Graphics.DrawMesh, grows it
 * toward scale 2 and fades it, and disables itself once the last flash is full size. StartFlash
 * plays a sound chosen by the flash count.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ArcadeFlash : MonoBehaviour
{
    public TowerSetUp towerSetUp;
    public InputMgr inputMgr;
    public MasterCamera camMaster;
    public AudioManager audioMgrScript;
    public OSDElements OSDEle;
    private Mesh mesh;
    private Vector3[] verts;
    private Vector2[] uvs;
    private float timeAccum;
    private float timeThresh;
    private float pitch;
    public Material material;
    public int flashCount;
    /// <summary>
    /// Two triangles per wall, each wall using its own vertices 4k to 4k+3.
    /// </summary>
    public int[] triangles = new int[]{0, 1, 2, 0, 2, 3, 4, 5, 6, 4, 6, 7, 8, 9, 10, 8, 10, 11, 12, 13, 14, 12, 14, 15};
    public TFlash[] flashes;

    public virtual void BuildMesh()
    {
        mesh = new Mesh();
        // Sixteen vertices, four per wall with none shared, so each wall gets its own full 0 to 1
        // UV square.
        verts = new Vector3[16];
        uvs = new Vector2[16];
        verts[0] = new Vector3(-1.5f, -0.29f, -1.5f);
        verts[1] = new Vector3(-1.5f, 0.29f, -1.5f);
        verts[2] = new Vector3(1.5f, 0.29f, -1.5f);
        verts[3] = new Vector3(1.5f, -0.29f, -1.5f);
        verts[4] = new Vector3(1.5f, -0.29f, -1.5f);
        verts[5] = new Vector3(1.5f, 0.29f, -1.5f);
        verts[6] = new Vector3(1.5f, 0.29f, 1.5f);
        verts[7] = new Vector3(1.5f, -0.29f, 1.5f);
        verts[8] = new Vector3(1.5f, -0.29f, 1.5f);
        verts[9] = new Vector3(1.5f, 0.29f, 1.5f);
        verts[10] = new Vector3(-1.5f, 0.29f, 1.5f);
        verts[11] = new Vector3(-1.5f, -0.29f, 1.5f);
        verts[12] = new Vector3(-1.5f, -0.29f, 1.5f);
        verts[13] = new Vector3(-1.5f, 0.29f, 1.5f);
        verts[14] = new Vector3(-1.5f, 0.29f, -1.5f);
        verts[15] = new Vector3(-1.5f, -0.29f, -1.5f);
        uvs[0] = new Vector2(0, 0);
        uvs[1] = new Vector2(0, 1);
        uvs[2] = new Vector2(1, 1);
        uvs[3] = new Vector2(1, 0);
        uvs[4] = new Vector2(0, 0);
        uvs[5] = new Vector2(0, 1);
        uvs[6] = new Vector2(1, 1);
        uvs[7] = new Vector2(1, 0);
        uvs[8] = new Vector2(0, 0);
        uvs[9] = new Vector2(0, 1);
        uvs[10] = new Vector2(1, 1);
        uvs[11] = new Vector2(1, 0);
        uvs[12] = new Vector2(0, 0);
        uvs[13] = new Vector2(0, 1);
        uvs[14] = new Vector2(1, 1);
        uvs[15] = new Vector2(1, 0);
        mesh.vertices = verts;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        material = TextureUtil.LoadMaterial("Flashes");
    }

    public virtual void Awake()
    {
        towerSetUp = GetComponent(typeof(TowerSetUp)) as TowerSetUp;
        inputMgr = GetComponent(typeof(InputMgr)) as InputMgr;
        camMaster = Camera.main.GetComponent(typeof(MasterCamera)) as MasterCamera;
        OSDEle = GameObject.Find("OSDCamera").GetComponent(typeof(OSDElements)) as OSDElements;
        audioMgrScript = GameObject.Find("ApplicationController").GetComponent(typeof(AudioManager)) as AudioManager;
        BuildMesh();
        // Bounds are set after the vertices so that DrawMesh culls the box at its real size.
        mesh.RecalculateBounds();
        flashes = new TFlash[4];
        var index = 0;
        for (; index < 4; index++) flashes[index] = new TFlash();
    }

    public virtual void SetParams(int[] col, int count)
    {
        var myCol = new Color[]{new Color(0.71f, 0.36f, 0.36f), new Color(0.33f, 0.64f, 0.43f), new Color(0.57f, 0.31f, 0.67f), new Color(0, 0.45f, 0.65f)};
        int i;
        int ii;
        flashCount = count;
        // Starting at height minus count covers the top count layers; height 10 and count 3 gives
        // layers 7, 8 and 9.
        ii = towerSetUp.height - count;
        i = 0;
        while (i < count) {
            BrickData pos = null;
            pos = towerSetUp.Tower_GetNearestAveragePosition(towerSetUp.layers[ii]);
            flashes[i].layer = ii;
            flashes[i].center = pos.obj.transform.position;
            // Each later flash starts 0.5 smaller, so the flashes reach full size one after
            // another.
            flashes[i].scale = 0.7f - (i * 0.5f);
            // Each entry of col picks from the four-colour palette above, so it must be 0 to 3.
            flashes[i].col = myCol[col[i]];
            ii += 1;
            ++i;
        }
        enabled = true;
    }

    public virtual void StartFlash()
    {
        timeAccum = flashCount * 0.2f;
        timeThresh = timeAccum;
        pitch = 1f;
        enabled = true;
        // The sound index rises with the count, so a count of 3 plays 11.
        AudioManager.Play(AudioTag.SOUNDFX, 9 + (flashCount - 1), pitch, 1f, false);
    }

    public virtual void Update()
    {
        int i;
        Matrix4x4 matrix;
        i = 0;
        while (i < flashCount) {
            var properties = new MaterialPropertyBlock();
            properties.Clear();
            // Alpha falls as the flash grows: scale 0.7 gives 0.65, and scale 2 gives 0.
            properties.AddColor("_Color", new Color(flashes[i].col.r, flashes[i].col.g, flashes[i].col.b, (2f - flashes[i].scale) * 0.5f));
            matrix = Matrix4x4.TRS(flashes[i].center, Quaternion.identity, new Vector3(flashes[i].scale, flashes[i].scale, flashes[i].scale));
            Graphics.DrawMesh(mesh, matrix, material, 0, null, 0, properties);
            // Growth is 2 units per second, so a flash starting at 0.2 reaches 2 in 0.9 s.
            flashes[i].scale = flashes[i].scale + (Time.deltaTime * 2);
            // The clamp to exactly 2 lets the equality test below detect the end.
            if (!(flashes[i].scale <= 2)) flashes[i].scale = 2f;
            ++i;
        }
        // The last flash starts smallest and finishes last, so drawing stops only when every flash
        // is done.
        if (flashes[flashCount - 1].scale == 2f) enabled = false;
    }

    public virtual void Hide()
    {
        enabled = false;
    }

    public virtual void ShutDown()
    {
        // Drops the mesh and flash data; BuildMesh and Awake's setup are needed before drawing
        // again.
        flashes = null;
        verts = null;
        uvs = null;
        mesh = null;
    }

    public virtual void Main()
    {
    }
}
