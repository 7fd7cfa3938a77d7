/*
 * Periodically reports a movement direction from a source transform toward a target.
 * BeginToFinding stores both transforms and a receiver and starts a coroutine that, every
 * msgFrequency seconds, sends a zero vector when the source is within targDistance and otherwise a
 * normalized direction from WayPoint.GetForwardDirection. EndPathFinding stops the loop and drops
 * all receivers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathFind : MonoBehaviour 
{
    private enum TRACE_MODE
    {
        BY_POINT = 0,
        BY_TRANSFORM = 1
    }

    private bool _beActive;
    private float _msgFrequency;
    private float _targDistance;
    private float _targDistanceSqr;

    private Transform _srcTransform;
    private Transform _targTransform;

    public delegate void EventHandle( ref Vector3 direction );
    public EventHandle CurrentDirection;

    private Vector3 _direction;


    /// <summary>
    /// Receivers are added with +=, so calling this twice without EndPathFinding keeps both
    /// receivers and starts a second loop.
    /// </summary>
    public void BeginToFinding( Transform src, Transform targ, EventHandle eventReceiver, float msgFrequency, float targDistance )
    {
        _beActive = true;
        _srcTransform = src;
        _targTransform = targ;
        CurrentDirection += eventReceiver;
        _msgFrequency = msgFrequency;
        _targDistance = targDistance;
        _targDistanceSqr = _targDistance * _targDistance;
        StartCoroutine(PathFindingTransform());
    }

    /// <summary>
    /// The running loop sees the flag only after its current wait, and by then no receiver is left
    /// to call.
    /// </summary>
    public void EndPathFinding()
    {
        _beActive = false;
        CurrentDirection = null;
    }

    IEnumerator PathFindingTransform()
    {
        while (_beActive)
        {
            //If distance is shorter than _targDistance
            if (  _targDistanceSqr > ( _srcTransform.position - _targTransform.position ).sqrMagnitude  )
            {
                // Squared lengths are compared to avoid a square root; targDistance 3 gives 9, so
                // a source 2 units away gets a zero vector.
                _direction = Vector3.zero;
            }
            else
            {
                //Get direction from src to targ, store into _direction
                _direction = WayPoint.GetForwardDirection( _srcTransform.position, _targTransform.position );
                _direction.Normalize();
            }

            //Send message
            if (CurrentDirection != null)
            {
                CurrentDirection( ref _direction );
            }
            yield return new WaitForSeconds(_msgFrequency);
        }
    }
}
