/*
 * Scrolls the main texture vertically by Time.time times scrollSpeed, for example offset 1 after 2
 * seconds at 0.5.
 */
using UnityEngine;

public class MaterialMover : MonoBehaviour
{
    public float scrollSpeed = 0.5f;
    public Renderer rend;
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
    }
}
