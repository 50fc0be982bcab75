using System;
using UnityEngine;

public class UIHelper : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_forced_dynamic_font_generators;

    private void Start()
    {
        // There's a dynamic font atlas bug that forces the font to be
        // regenerated every time a scene is loaded, even if it already exists. 
        GameHelper.wait_to_call(this, () =>
        {
            Array.ForEach(m_forced_dynamic_font_generators, x => x.SetActive(false));
        });
    }
}
