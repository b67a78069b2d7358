/*
 * Gives the Image its own material and writes the rect's size into _SizeX and _SizeY. On enable
 * and every frame it fetches components once and clones the material once, then resends the size
 * whenever the main texture changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LowEffectUpdateSize : MonoBehaviour
{


    private Image _img;
    private Material _mat;
    private Texture _texture;
    private RectTransform _rectTransform;

    void OnEnable()
    {
        UpdateSize();
    }
    void Update()
    {
        UpdateSize();
    }

    void UpdateSize()
    {

        if (_img == null)
        {
            _img = GetComponent<Image>();
            
        }

        if (_rectTransform == null)
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        if (_mat == null)
        {
            // Each instance gets its own material, so writing the size here doesn't change other
            // images that share the original.
            _mat = Instantiate(_img.material);
            _img.material = _mat;
        }

        // Size is pushed only when the texture differs from the one last seen.
        if (_img.mainTexture!=null && _img.mainTexture!=_texture)
        {
            _texture = _img.mainTexture;
            var size = _rectTransform.rect.size;
            _mat.SetFloat("_SizeX", size.x);
            _mat.SetFloat("_SizeY", size.y);
        }
        
    }
}
