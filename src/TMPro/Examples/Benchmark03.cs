/*
 * Spawns NumberOfNPC "@" labels at the world origin in Start, one new GameObject each, to compare
 * text rendering. A SpawnType of 0 adds a TextMeshPro component; any other value adds a legacy
 * TextMesh drawn with TheFont.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {

        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {

        }

        // Start is called before the first frame update
        void Start()
        {
            // A NumberOfNPC of zero or less spawns nothing.
            for (int i = 0; i < NumberOfNPC; i++)
            {

                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = Vector3.zero;

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    // Color32 channels are 0-255 RGBA, so this is opaque yellow.
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = Vector3.zero;

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // This branch needs TheFont assigned; the renderer is given the font's own
                    // material so the mesh draws with that font's glyph texture.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }

        }


    }

}
