using UnityEngine;



/// <summary>
/// Keeps one static chain of waypoints built from this object's children in hierarchy order; each
/// point links to its neighbours, and the ends link to themselves.
/// </summary>
public class WayPoint : MonoBehaviour 
{
    private static WayPointInfo[] wpi;

    //For each path find script cannot re-new a vector every time describe use this vector
    public static Vector3 resultDirection;
    public static int resultWpIdx = 0;


    public void Start()
    {
        Transform[] children =  GetComponentsInChildren<Transform>();
        // Index 0 of GetComponentsInChildren is this object's own transform, so it is skipped.
        wpi = new WayPointInfo[children.Length - 1];
        for (int i = 0; i < wpi.Length; i++)
        {
            // Uses localPosition but compares against world positions later, so the parent should
            // sit at the origin.
            wpi[i].currentPos = children[i + 1].localPosition;
            wpi[i].pre = Mathf.Max(i - 1, 0);
            wpi[i].next = Mathf.Min(i + 1, wpi.Length - 1);
        }
    }

    public void Update()
    {
    }

    //The source of next line
    public static Vector3 GetForwardDirection(Vector3 src, Vector3 targ)
    {
        if (wpi != null)
        {
            //Force set Y
            targ.y = wpi[0].currentPos.y;
            src.y = wpi[0].currentPos.y;

            //Force set Y
            resultDirection = targ - src;
            //If targ and src distance < minvelocity * fixedupdatetime. send line forwardtarg position.
            if (resultDirection.sqrMagnitude <= 225f)
            {
                return resultDirection;
            }
            //Whether src and targ has a line, & need to go through waypoint
            if (Physics.Linecast(src, targ))
            {
                RaycastHit childHit;
                int srcWpId = GetNearestWayPoint(src);
                int targWpId = GetNearestWayPoint(targ);

                if (srcWpId < 0 || targWpId < 0)
                {
                    resultDirection = targ - src;
                }

                //src far away from camera, set hit to next wp,  targ far away from camera, set hit to pre wp,  neither target
                //direction is zero
                else if (srcWpId < targWpId)
                {
                    //Wayout, return dirction
                    if (Physics.Linecast(src, wpi[wpi[srcWpId].next].currentPos, out childHit))
                    {
                        resultDirection = wpi[srcWpId].currentPos - src;
                    }
                    //If not wayout return next point direction
                    else
                    {
                        resultDirection = wpi[wpi[srcWpId].next].currentPos - src;
                    }
                }

                else if (srcWpId > targWpId)
                {
                    //Wayout, return dirction
                    if (Physics.Linecast(src, wpi[wpi[srcWpId].pre].currentPos))
                    {
                        resultDirection = wpi[srcWpId].currentPos - src;
                    }
                    //If not wayout return next point direction
                    else
                    {
                        resultDirection = wpi[wpi[srcWpId].pre].currentPos - src;
                    }
                }
                else
                {
                    resultDirection = wpi[srcWpId].currentPos - src;
                }

            }
            //If src and targ has no block, send direction towards targ
            else
            {
                 resultDirection = targ - src;
            }
        }
        else
        {
            resultDirection = targ - src;
        }

        return resultDirection;
    }

    //Get the src nearest Wp, if no wayPoint return -1
    private static int GetNearestWayPoint(Vector3 src)
    {
        int minDistanceSqr = 65535;
        //waypoint maximum affect range
        int maximumDistance = 25;
        int maximumDistanceSqr = 25 * 25;
        resultWpIdx = -1;

        //We must select the nearest way point and there't no block between src and waypoint
        for (int i = 0; i < wpi.Length; i++)
        {
            //If srcWp and waypoint distance is too large, no need to process raycast
            if (Mathf.Abs(src.x - wpi[i].currentPos.x) > maximumDistance || Mathf.Abs(src.y - wpi[i].currentPos.y) > maximumDistance)
            {
                continue;
            }

            float distanceSqr = (src - wpi[i].currentPos).sqrMagnitude;

            //First check distance information
            //any waypoint whose distance is over than maximumDistanceSqr cannot select to waypoints
            if (distanceSqr > maximumDistanceSqr || distanceSqr > minDistanceSqr)
            {
                continue;
            }

            //Second check blocking information
            if (Physics.Linecast(src, wpi[i].currentPos))
            {
                continue;
            }

            //Finally find a nearliest waypoint
            minDistanceSqr = (int)distanceSqr;
            resultWpIdx = i;
        }
        return resultWpIdx;
    }
}
