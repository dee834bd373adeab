/*
 * Assigns the chosen font to the Text on the first child of every direct child, both in the editor
 * and in play mode, because of ExecuteInEditMode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ColorTrouble
{
    [ExecuteInEditMode]
    public class ChangeFont : MonoBehaviour
    {
        public Font font;

        // Start is called before the first frame update
        void Start()
        {
            Font();
        }

        private void Font()
        {
            for (int i = 0; i < this.transform.childCount; i++)
            {
                // Each direct child needs a first child that carries a Text component.
                this.transform.GetChild(i).GetChild(0).GetComponent<Text>().font = font;
            }


        }
    }
}
