/*
 * Represents one world on the map. It greys itself out while locked and routes taps either to the
 * highlight-and-unlock flow or to entering the world through LevelSelectUI. Locked worlds keep
 * their selection object; unlocked worlds, and worlds that become colorful after purchase, drop
 * it, and that choice decides what interact does. The grey materials are copied per world so that
 * fading the greyscale of one world leaves the others unchanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

public class LevelSelectWorld : MonoBehaviour, Interactable
{
    public LevelSelectCube[] levelCubes;
    public LevelSelectPath[] paths;

    /// <summary>
    /// Invoked on every tap, before the tap is routed.
    /// </summary>
    [SerializeField]
    private UnityEvent onSelect;
    [SerializeField]
    private Material greyMaterial;
    [SerializeField]
    private Material whiteMaterial;
    [SerializeField]
    private Material greyVertexColorMaterial;
    [SerializeField]
    private Material greyWaterMaterial;
    [SerializeField]
    private GameObject selection;
    [SerializeField]
    private GameObject[] disableWhenLocked;

    private RegionUnlockButton regionButton;
    private LevelSelectUI ui;

    public DropIn3D dropIn;

    public Action<LevelSelectWorld> selectAction;

    private bool selected;

    /// <summary>
    /// The world id is simply the object name, which is also what Preferences and Data store.
    /// </summary>
    public string worldId { get { return name; } }

    /// <summary>
    /// Read in Awake because LevelSelectUI.Start uses dropIn, and every Awake runs before any
    /// Start.
    /// </summary>
    void Awake()
    {
        dropIn = GetComponent<DropIn3D>();
    }

    void Start()
    {
        levelCubes = GetComponentsInChildren<LevelSelectCube>();
        paths = GetComponentsInChildren<LevelSelectPath>();

        if (!Data.data().worldIsUnlocked(worldId))
        {
            // Copies let becomeColorful fade this world's materials alone.
            greyMaterial = Instantiate(greyMaterial);
            if (greyVertexColorMaterial != null)
            {
                greyVertexColorMaterial = Instantiate(greyVertexColorMaterial);
            }
            if (greyWaterMaterial != null)
            {
                greyWaterMaterial = Instantiate(greyWaterMaterial);
            }
            setGrey();
        }
        else
        {
            // Without a selection object, taps enter the world directly.
            selection = null;
        }

        CombineStatic combine = gameObject.AddComponent<CombineStatic>();
        combine.destroyEmpty = true;
        combine.hideIfTooLow = false;
        combine.combine(true);

        ui = FindObjectOfType<LevelSelectUI>();
    }

    public void setGrey()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            setRendererGrey(r);
        }
        foreach (GameObject obj in disableWhenLocked)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Swaps each material by name: names containing Vertex, Colors or Water get the matching grey
    /// copy, and all others get white. The checks run in that order, so a name containing both
    /// Vertex and Colors takes the vertex material. A null slot stops the loop before the array is
    /// written back, leaving the renderer unchanged.
    /// </summary>
    private void setRendererGrey(Renderer renderer)
    {
        Material[] materials = renderer.sharedMaterials;
        for (int i = 0; i < materials.Length; i++)
        {
            Material material = materials[i];
            if (material == null)
            {
                return;
            }
            if (material.name.Contains("Vertex"))
            {
                materials[i] = greyVertexColorMaterial;
            }
            else if (material.name.Contains("Colors"))
            {
                materials[i] = greyMaterial;
            }
            else if (material.name.Contains("Water"))
            {
                materials[i] = greyWaterMaterial;
            }
            else {
                materials[i] = whiteMaterial;
            }
        }
        renderer.sharedMaterials = materials;
    }

    public void setColorful()
    {
        selection = null;
        StartCoroutine(becomeColorful());
    }

    /// <summary>
    /// Greyscale drops by 0.03 every 0.01 s from 1; the last value written in the loop is about
    /// 0.01, so it is then set to exactly 0 before the locked-only objects come back.
    /// </summary>
    private IEnumerator becomeColorful()
    {
        float i = 1.0f;
        while (i > 0)
        {
            greyMaterial.SetFloat("_Greyscale", i);
            if (greyVertexColorMaterial != null)
            {
                greyVertexColorMaterial.SetFloat("_Greyscale", i);
            }
            if (greyWaterMaterial != null)
            {
                greyWaterMaterial.SetFloat("_Greyscale", i);
            }
            i -= 0.03f;
            yield return new WaitForSeconds(0.01f);
        }
        greyMaterial.SetFloat("_Greyscale", 0);
        if (greyVertexColorMaterial != null)
        {
            greyVertexColorMaterial.SetFloat("_Greyscale", 0);
        }
        if (greyWaterMaterial != null)
        {
            greyWaterMaterial.SetFloat("_Greyscale", 0);
        }

        foreach (GameObject obj in disableWhenLocked)
        {
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// With a selection object, the world is highlighted through selectAction; without one, it is
    /// entered.
    /// </summary>
    public void interact(Vector3 point)
    {
        onSelect.Invoke();
        if (selection)
        {
            selectAction(this);
        }
        else
        {
            ui.enterWorld(this);
        }
    }

    /// <summary>
    /// Repeated calls with the same state do nothing, so the unlock button is created and popped
    /// out once per change.
    /// </summary>
    public void setSelected(bool selected, bool showFinger = false)
    {
        if (selected == this.selected)
        {
            return;
        }
        this.selected = selected;

        if (selected)
        {
            selection.SetActive(true);
            regionButton = ui.showUnlockForRegion(this);
            
            if (showFinger)
            {
                regionButton.showFinger();
            }
        }
        else
        {
            selection.SetActive(false);
            regionButton.pop.perform(0, true);
        }
    }

    /// <summary>
    /// Turns off colliders on layer 14 only and leaves the others active.
    /// </summary>
    public void disablePhysics()
    {
        foreach (Collider collider in GetComponentsInChildren<Collider>())
        {
            if (collider.gameObject.layer == 14)
            {
                collider.enabled = false;
            }
        }
    }
}
