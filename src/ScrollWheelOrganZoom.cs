using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollWheelOrganZoom : MonoBehaviour
{
    [SerializeField] private float _maxZValue = -200;
    [SerializeField] private float _minZValue;
    [SerializeField] TextMeshProUGUI delta;
    private float _zoomLevel;
    
    
    void Update()
    {
        // Halved wheel deltas build up in _zoomLevel, which is clamped to the 0..1 range.
        float inputValue = Input.GetAxis("Mouse ScrollWheel") / 2f;
        
        _zoomLevel += inputValue;
        
        if(_zoomLevel < 0)
            _zoomLevel = 0;
        else if(_zoomLevel > 1)
            _zoomLevel = 1;
        
        
        // With min 0 and max -200, a _zoomLevel of 0.5 puts z at -100. A _zoomLevel of 0 sits at
        // _minZValue.
        float zValue = Mathf.Lerp(_minZValue, _maxZValue, _zoomLevel); 
      
        
        this.transform.localPosition = new Vector3(this.transform.localPosition.x,this.transform.localPosition.y,zValue);
    }

    public void ResetZoom()
    {
        _zoomLevel = 0;
    }
}
