using UnityEngine;

/// <summary>
/// Scrolls the material texture horizontally to give a moving background.
/// </summary>
public class FondoMovimiento : MonoBehaviour
{
    public float scrollSpeed = 0.5f;
    private Material backgroundMaterial;

    void Start()
    {
        // Obtener el material del GameObject
        backgroundMaterial = GetComponent<Renderer>().material;
    }

    void Update()
    {
        // Calcula el desplazamiento de la textura
        float offset = Time.time * scrollSpeed;
        backgroundMaterial.mainTextureOffset = new Vector2(offset, 0);
    }
}
