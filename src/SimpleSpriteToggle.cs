/*
 * Swaps a sibling Image between an active and an inactive sprite when SetActive is called, and
 * removes itself if no Image is present.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleSpriteToggle : MonoBehaviour
{
    [SerializeField] private Sprite _activeSprite;
    [SerializeField] private Sprite _inactiveSprite;

    /// <summary>
    /// Starts true, but no sprite is applied until SetActive is first called.
    /// </summary>
    private bool _isActive = true;
    
    private Image _image;

    private void OnEnable()
    {
        _image = GetComponent<Image>();
        if (_image == null)
        {
            Destroy(this);
        }
    }

    public void SetActive(bool active)
    {
        _isActive = active;
        UpdateState();
    }

    private void UpdateState()
    {
        if (_isActive)
        {
            _image.sprite = _activeSprite;
            return;
        }
        _image.sprite = _inactiveSprite;
    }
}
