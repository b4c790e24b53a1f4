/*
 * Holds the state of one touch, filled from a Unity Touch through Set or from a mouse position
 * through DebugSet. visited stays false until a Began phase is seen, and only then are frame
 * deltas computed.
 */
using UnityEngine;


public class CustomTouchInfo : Nullable
{
	public int fingerId;
	public TouchPhase  phase;
	
	public Vector2 startPos;
	public Vector2 endPos;
	public Vector2 deltaPos;
	public Vector2 prevPos;
	public float startTime;
	public float endTime;
	
	public bool   visited;
	
	public GameObject pickObject;

	public CustomTouchInfo()
	{
		fingerId = -1;
		phase = TouchPhase.Canceled;
		startPos = new Vector2();
		endPos = new Vector2();
		deltaPos = new Vector2();
		prevPos= new Vector2();
		startTime = 0f;
		endTime = 0f;
		visited = false;
		pickObject = null;
	}
	
	/// <summary>
	/// Sets fingerId 0 and phase Began; pickObject keeps its default null and both times stay 0.
	/// </summary>
	public CustomTouchInfo(Vector2 position)
	{
		fingerId = 0;
		phase = TouchPhase.Began;
		
		startPos = position;
		endPos = position;
		deltaPos = new Vector2();
		prevPos= new Vector2();
		
		startTime = 0f;
		endTime = 0f;
		visited = false;
	}
	
	public CustomTouchInfo(Touch touch)
	{
		Set(touch);
	}

	public void Set(Touch touch)
	{
		phase = touch.phase;
		
		if(phase == TouchPhase.Began)
		{
			startPos = touch.position;
			prevPos = touch.position;
			startTime = Time.time;
			
			deltaPos.Set(0f,0f);
			
			visited = true;
		}else if(visited)
		{
			// deltaPos is the old end minus the new position, so it points against the motion: an
			// end of (10,10) moving to (13,10) gives (-3,0).
			deltaPos = endPos - touch.position;
			prevPos = endPos;
		}
		
		endPos = touch.position;
		endTime = Time.time;
		
		
		fingerId = touch.fingerId;
	}
	
	public void DebugSet(TouchPhase touchPhase, Vector2 mousePosition)
	{
		phase = touchPhase;
		
		if(phase == TouchPhase.Began)
		{
			startPos = mousePosition;
			
			startTime = Time.time;
			
			deltaPos.Set(0f,0f);
			
			visited = true;
		}else if(visited)
		{
			deltaPos = endPos - mousePosition;
		}
		
		endPos = mousePosition;
		endTime = Time.time;
		
		// DebugSet always reports this id, whatever the input.
		fingerId = 99999;
	}
	
	public void Reset()
	{
		fingerId = -1;
		// Ended makes Active false, so a reset touch no longer counts as in progress.
		phase = TouchPhase.Ended;
		
		startPos.Set(0f,0f);
		endPos.Set(0f,0f);
		deltaPos.Set(0f,0f);
		
		startTime = 0f;
		endTime = 0f;
		
		pickObject = null;
		
		visited = false;
	}
	
	public bool Active
	{
		get{
			return phase == TouchPhase.Began || phase == TouchPhase.Stationary || phase == TouchPhase.Moved;
		}
	}
	
}
