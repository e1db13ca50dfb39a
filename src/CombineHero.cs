/*
 * Builds one skinned mesh for the hero by merging the meshes of a hero prefab and a bow prefab
 * onto this object, then mounts an arrow model under a child named "L1". CombineBody collects
 * mesh, copied materials and bone names from each prefab's skinned renderers into one dictionary.
 * Generate merges them into the SkinnedMeshRenderer that CombineBody adds to this object. Bones
 * are looked up by name only among this object's own children. EquipBowArrow then mounts the
 * arrow, which the arrow accessors rely on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CombineHero : MonoBehaviour 
{
    /// <summary>
    /// A struct, but its copies share the skmr dictionary, so passing it by value to
    /// _GetSkinMeshInfo still fills the caller's dictionary.
    /// </summary>
    public struct AvtarInfo
    {
        public Dictionary<string, SkinMeshInfo> skmr;
    }

    public struct SkinMeshInfo {
        public List<Material> materials;
        public Mesh mesh;
        public List<string> bonesName;
    }

    public struct AvtarInstanceInfo{
        public GameObject go;
        public AvtarInfo info;
    }

    /// <summary>
    /// When false, nothing is mounted and arrow stays null.
    /// </summary>
    public bool EquipArrow = true;

    public bool ShopMode;

    public int  ShopIndex = 1;

    private bool combined;

    private string arrowParentName = "L1";

    public bool Combined
    {
        get
        {
            return combined;
        }
        set
        {
            combined = value;
        }
    }

    private Transform myTransform;

    private GameObject arrow;

    private Animator     Anim;

    public void Awake()
    {
        // Paired with the removal in OnDestroy, so the message center drops this handler when the
        // component goes.
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register(Msg.Msg_ChangeArrow,ChangeArrow);
    }

    public void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove(Msg.Msg_ChangeArrow, ChangeArrow);
    }

    public Vector3 GetHandArrowPos()
    {
        return arrow.transform.position;
    }

    void Start ()
    {
        myTransform = transform;

        CombineBody();

    }

    void Update ()
    {
	
	}

    private void CombineBody()
    {
        string path = string.Empty;

        if (ShopMode)
        {
            path = "prefab/hero/Ren_" + ShopIndex;
        }
        else
        {
            path = "prefab/hero/Ren_" + UserData.GetInstance().GetEquipHero();
        }

        AvtarInstanceInfo avatarInstanceInfo = new AvtarInstanceInfo();

        avatarInstanceInfo.info      = new AvtarInfo();
        avatarInstanceInfo.info.skmr = new Dictionary<string,SkinMeshInfo>();

        // Added before Generate, which fetches this component from the same object.
        this.gameObject.AddComponent<SkinnedMeshRenderer>();
        // Entries are keyed by renderer name, so a hero renderer and a bow renderer with the same
        // name would make Dictionary.Add throw.
        _GetSkinMeshInfo(Resources.Load(path) as GameObject, avatarInstanceInfo.info);

        string bowPath = "prefab/bow/gong" + UserData.GetInstance().GetEquipBow();
        _GetSkinMeshInfo(Resources.Load(bowPath) as GameObject, avatarInstanceInfo.info);//Bow

        avatarInstanceInfo.go = Generate(this.gameObject, avatarInstanceInfo.info.skmr);
        // Generate returns this same object, so this renames the hero itself.
        avatarInstanceInfo.go.name += "_";

        EquipBowArrow();

    }

    private void _GetSkinMeshInfo(GameObject prefab, AvtarInfo avtarinfo)
    {
		foreach (SkinnedMeshRenderer skinMeshCompoent in prefab.GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
            List<string> bn = new List<string>();
			for (int idx = 0; idx < skinMeshCompoent.bones.Length; ++idx)
				bn.Add(skinMeshCompoent.bones[idx].name);

            SkinMeshInfo smi = new SkinMeshInfo();
            smi.mesh = skinMeshCompoent.sharedMesh;
            smi.materials = new List<Material>();
			for (int idx = 0; idx < skinMeshCompoent.sharedMaterials.Length; ++idx)
			{
                // Copies are taken, so the shader and color changes in Generate leave the prefab's
                // materials as they are.
                smi.materials.Add(UnityEngine.Object.Instantiate(skinMeshCompoent.sharedMaterials[idx]) as Material);
			}
            smi.bonesName = bn;

			avtarinfo.skmr.Add(skinMeshCompoent.name, smi);
		}

    }

    public GameObject Generate(GameObject root, Dictionary<string, SkinMeshInfo> _skmr)
    {
        List<CombineInstance> combineInstances = new List<CombineInstance>();
        List<Material> materials = new List<Material>();
        List<Transform> bones = new List<Transform>();
        // Only active children are searched, and the root itself is included.
        Transform[] arrTransforms = root.GetComponentsInChildren<Transform>();
        foreach (KeyValuePair<string, SkinMeshInfo> kv in _skmr)
        {    
            // One instance per submesh keeps each source submesh as its own submesh in the merged
            // mesh.
            for (int idx = 0; idx < kv.Value.mesh.subMeshCount; ++idx)
			{
                CombineInstance ci = new CombineInstance();
                ci.mesh = kv.Value.mesh;
                ci.subMeshIndex = idx;
                combineInstances.Add(ci);
			}
                    
            foreach (string meshBonesName in kv.Value.bonesName)
            {
                foreach (Transform curtransform in arrTransforms)
                {
                    // The first child with the bone's name is taken; a bone name with no match
                    // adds nothing to bones.
                    if(curtransform.name != meshBonesName)
                        continue;
                    bones.Add(curtransform);
                    break;
                }
            }
            materials.AddRange(kv.Value.materials);

            // Runs over every material collected so far, so earlier entries are set again on each
            // pass; all end up with the named shader and white.
            foreach(Material material in materials)
            {
                material.shader = Shader.Find("自定义/贴图+颜色");
                material.color = Color.white;
            }
        }

        SkinnedMeshRenderer curSkinnedMeshRenderer = root.GetComponent<SkinnedMeshRenderer>();
        curSkinnedMeshRenderer.sharedMesh = new Mesh();
        // mergeSubMeshes false keeps submeshes separate, and useMatrices false ignores instance
        // transforms, so vertices stay in each source mesh's own space.
        curSkinnedMeshRenderer.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
        curSkinnedMeshRenderer.bones = bones.ToArray();
        curSkinnedMeshRenderer.materials = materials.ToArray();

        return root;
    }

    public void EquipBowArrow()
    {
        if (EquipArrow)
        {
            MountEquip(myTransform.gameObject, arrowParentName);
        }
    }

    public void MountEquip(GameObject root, string arrowName)
    {
        // Includes inactive children, unlike the bone lookup in Generate.
        Transform[] arrTransforms = root.GetComponentsInChildren<Transform>(true);

        var path = "prefab/arrow/jian" + UserData.GetInstance().GetEquipArrow();

        for (int i = 0; i < arrTransforms.Length; i++)
        {
            // Each transform with this name gets its own arrow and arrow keeps the last; the arrow
            // accessors below depend on at least one match.
            if (arrTransforms[i].name == arrowName)
            {
                Transform mountTransform = arrTransforms[i];
                arrow = (GameObject)GameObject.Instantiate(LoadingManager.GetInstance().GetObject(path));
                arrow.transform.parent = mountTransform;

                arrow.transform.localPosition = Vector3.zero;
                arrow.transform.localRotation = Quaternion.identity;
                arrow.transform.localScale = Vector3.one;

                combined = true;

                // Sent only when an arrow is mounted, so listeners hear of the finished hero only
                // after a mount point is found.
                BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_CombineHero,null);
            }
        } 
    }

    public void ChangeArrow(object data)
    {
    }

    public void EnbaleArrow(bool active)
    {
        arrow.SetActive(active);
    }

    public void ResetHeroToSetupPos()
    {
        if (myTransform)
        { 
        }
    }

    public Transform GetHandArowTransform()
    {
        return arrow.transform;
    }
}
