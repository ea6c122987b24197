/*
 * Draws a thin two-point line from this object to where a camera ray, aimed through a point
 * derived from endPoint, hits a collider within 2000 units.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LaserBeam : MonoBehaviour
{

    public Material lineMaterial;
    Vector2 mouse;
    RaycastHit hit;
    LineRenderer line;
    float range = 2000.0f;
    public GameObject endPoint;


    // Use this for initialization
    void Start()
    {
        line = GetComponent<LineRenderer>();
        line.SetVertexCount(2);
        line.GetComponent<Renderer>().material = lineMaterial;
        line.SetWidth(0.01f, 0.01f);
    }

    // Update is called once per frame
    void Update()
    {

        // endPoint's world coordinates, shifted by -30 in y and -50 in z, are passed as a screen
        // point.
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(endPoint.transform.position.x, endPoint.transform.position.y - 30.0f, endPoint.transform.position.z - 50.0f));
        if (Physics.Raycast(ray, out hit, range))
        {

            line.enabled = true;
            line.SetPosition(0, transform.position);
            // The end sits one unit off the surface along its normal.
            line.SetPosition(1, hit.point + hit.normal);
        }
    }
    }
