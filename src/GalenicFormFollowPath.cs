/*
 * On enable, this moves the object to the path's first point and picks a travel time for the drug
 * type. After one second, it moves the object along the path each frame, scaled by
 * SimuManager.timeMultiplier, until SimuManager.curDuration reaches that travel time. It then
 * hides the object's Image and MeshRenderer.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BLINDED_AM_ME;

public class GalenicFormFollowPath : MonoBehaviour
{
	#region Serialized Fields

	[SerializeField]
	private Path_Comp _path;

	[SerializeField]
	private float _timeToExitStomachPata;
	[SerializeField]
	private float _timeToExtiStomchPhor;

	[SerializeField]
	private Image _image;

	[SerializeField]
	private MeshRenderer _renderer;

	#endregion

	#region Private fields

	private bool _hasReachEnd;
	
	private float _travelTime;
	private float _timer;

	#endregion

	#region MonoBehaviour Callbacks


	private void OnEnable()
	{
		// ResetAtStart sets _travelTime to zero, so it must run before the travel time is picked.
		ResetAtStart();
		
		if (SimuManager.Instance.userMainBoardParams.drugType == DrugType.Patarémacol)
		{
			_travelTime = _timeToExitStomachPata;
		}
		else
		{
			_travelTime = _timeToExtiStomchPhor;
		}

		if (_image == null)
			_image = GetComponent<Image>();

		if (_renderer == null)
			_renderer = GetComponent<MeshRenderer>();
		
		StartCoroutine(MoveAlongPath());
	}
	

	#endregion

	#region Private Methods

	private void ResetAtStart()
	{
		_hasReachEnd = false;
		
		Show();
		
		transform.position = _path.path.GetFirstPoint();
		 
		_travelTime = 0;
		_timer = 0;
	}
	
	private IEnumerator MoveAlongPath()
	{
		yield return new WaitForSeconds(1);
		
		while (!HasReachedTheEnd())
		{
			FollowPathUntilReachEnd();

			yield return new WaitForEndOfFrame();
		}

		_hasReachEnd = true;
		Hide();
	}

	private bool HasReachedTheEnd()
	{
		// If curDuration has already reached _travelTime, the loop never runs and the object is
		// hidden after the one-second wait.
		return _travelTime <= SimuManager.Instance.curDuration;
	}

	private void FollowPathUntilReachEnd()
	{
		_timer += Time.deltaTime * SimuManager.Instance.timeMultiplier;

		// The travel time is multiplied by 60 against the scaled timer. With _travelTime 2 and a
		// multiplier of 1, after 60 s percent = 60 / 120 = 0.5, which places the object halfway
		// along TotalDistance.
		float percent = _timer / (_travelTime * 60);

		Path_Point p = _path.GetPathPoint(percent * _path.path.TotalDistance);

		transform.position = p.point;
	}

	/// <summary>
	/// Once the end has been reached, Show does nothing, so the hidden object stays hidden until
	/// ResetAtStart clears the flag.
	/// </summary>
	public void Show()
	{
		if (_image && !_hasReachEnd)
		{
			_image.enabled = true;
		}

		if (_renderer && !_hasReachEnd)
		{
			_renderer.enabled = true;
		}
	}
	
	public void Hide()
	{
		if (_image)
		{
			_image.enabled = false;
		}

		if (_renderer)
		{
			_renderer.enabled = false;
		}
	}
	#endregion
}
