/*
 * Runs in edit mode too. Each frame it sets the sprite's rotation to the inverse of the main
 * camera's rotation, and fades its alpha by how the camera's forward-plus-right direction lines up
 * with a compared transform's forward.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
public class DotProductAlpha : MonoBehaviour
{
    [SerializeField]
    private Transform _comparedObject;
    private SpriteRenderer _renderer;
    [Range(0f,1f)]
    [SerializeField]
    private float _offset;
    [SerializeField]
    private AnimationCurve _alphaCurve;

    [SerializeField]
    private float power = 0.5f;

    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }
    
    void Update()
    {
        if(_comparedObject == null || Camera.main == null)
            return;
        
        Color color = _renderer.color;

        transform.rotation = Quaternion.Inverse(Camera.main.transform.rotation);
        // Orthogonal vectors give a dot of 0 and a factor of 0.5. The summed camera vector is
        // longer than one, so the factor can fall slightly outside 0..1.
        float dotAngleFactor = 
            Vector3.Dot(
                Camera.main.transform.forward +  Camera.main.transform.right,
                _comparedObject.forward) / 2f
            + 0.5f;
        
        
        color.a = _alphaCurve.Evaluate((dotAngleFactor + _offset) % 1f) * power;

        if (color.a < 0.15f)
        {
            color.a = 0;
        }
        
        _renderer.color = color;
    }
}
