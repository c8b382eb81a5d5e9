using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollWheelOrganZoom : MonoBehaviour
{
    [SerializeField] private float _maxZValue = -200;
    [SerializeField] private float _minZValue;
    [SerializeField] TextMeshProUGUI delta;
    private float increment;
    
    
    void Update()
    {
        // Halved wheel deltas build up in increment, which is clamped to the 0..1 range.
        float inputValue = Input.GetAxis("Mouse ScrollWheel") / 2f;
        
        increment += inputValue;
        
        if(increment < 0)
            increment = 0;
        else if(increment > 1)
            increment = 1;
        float zValue = this.transform.localPosition.z;
        
        
        // With min 0 and max -200, an increment of 0.5 puts z at -100. An increment of 0 sits at
        // _minZValue.
        zValue = Mathf.Lerp(_minZValue, _maxZValue, increment); 
      
        
        this.transform.localPosition = new Vector3(this.transform.localPosition.x,this.transform.localPosition.y,zValue);
    }

    public void ResetZoom()
    {
        increment = 0;
    }
}
