using UnityEngine;

namespace Ralridor.Controller
{
    /// <summary>
    /// Turns the model about the vertical axis while the left mouse button is held.
    /// </summary>
    public class ModelRotator : MonoBehaviour
    {
        /// <summary>
        /// Degrees per unit of horizontal mouse movement.
        /// </summary>
        [SerializeField] float _speed = 5f;

        Quaternion _initialRotation;

        void Awake()
        {
            _initialRotation = transform.rotation;
        }

        void Update()
        {
            if (Input.GetMouseButton(0))
            {
                float angle = Input.GetAxis("Mouse X") * _speed;
                // World up on the left, so the turn stays about the vertical axis whatever the
                // current rotation.
                transform.rotation = Quaternion.AngleAxis(angle, Vector3.up) * transform.rotation;
            }
        }

        public void ResetRotation()
        {
            transform.rotation = _initialRotation;
        }
    }
}
