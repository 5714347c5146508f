/*
 * At start, gives every BarrierController object named "Cube" a flat textured mesh sized to its
 * bounds. Near-square cubes become one plane with the asteroid material. Elongated ones become a
 * three-part wall: a tiled middle and two square end caps, using the wall and end materials. The
 * rotation is cleared while the bounds are measured, the scale is reset to one because the new
 * mesh carries the size, the box collider is resized to match, and the rotation is restored.
 * CreateWall combines three CreatePlane quads into one mesh with a submesh for each part.
 */
using UnityEngine;

public class ConvertCubesToWalls : MonoBehaviour 
{
    public Material wallMaterial;
    public Material endMaterial;
    public Material asteroidMaterial;
	// Use this for initialization
	void Start () 
    {
        Shader shader = Shader.Find("Transparent/Cutout/Diffuse");
        BarrierController[] walls = FindObjectsOfType(typeof(BarrierController)) as BarrierController[];

        foreach (BarrierController wall in walls)
        {
            //check if the barrier controller is a cube
            if (wall.transform.name == "Cube")
            {
                //get the bounds of the wall
                Vector3 euler = wall.transform.eulerAngles;
                wall.transform.eulerAngles = Vector3.zero;
                // A width-to-height ratio strictly between 0.5 and 2 counts as near-square: a 3x2
                // cube becomes a plane, and a 6x1 cube becomes a wall.
                if( wall.transform.renderer.bounds.extents.x / wall.renderer.bounds.extents.y > .5f
                    && wall.transform.renderer.bounds.extents.x / wall.renderer.bounds.extents.y < 2)
                {
                    wall.transform.GetComponent<MeshFilter>().mesh = CreatePlane(wall.transform.renderer.bounds);
                    wall.transform.renderer.material = asteroidMaterial;
                }
                else
                {
                    wall.transform.GetComponent<MeshFilter>().mesh = CreateWall(wall.transform.renderer.bounds);
                    wall.transform.renderer.materials = new Material[3];
                    // The three materials match CreateWall's submeshes in order: middle, end, end.
                    wall.transform.renderer.materials = new Material[] { wallMaterial, endMaterial, endMaterial };
                }

                wall.transform.localScale = Vector3.one;
                wall.transform.GetComponent<BoxCollider>().size = wall.transform.renderer.bounds.size;
                wall.transform.eulerAngles = euler;
            }
        }
	}

    Mesh CreateWall(Bounds bounds)
    {
        Mesh mesh = new Mesh();

        // Example: for bounds 10x2, the caps are 2x2 squares placed at ±4. The middle has
        // half-width 10/2 - 2 = 3, so together the pieces span -5 to 5.
        float biggestAxis = bounds.size.x > bounds.size.y ? bounds.size.x : bounds.size.y;
        float smallestAxis = bounds.size.x > bounds.size.y ? bounds.size.y : bounds.size.x;

        Vector3 direction;

        Bounds endBounds = new Bounds();
        endBounds.extents = new Vector3(smallestAxis/2, smallestAxis/2, 0);

        Bounds midBounds = new Bounds();

        if (biggestAxis == bounds.size.x)
        {
            midBounds.extents = new Vector3(biggestAxis / 2 - smallestAxis, smallestAxis / 2, 0);
            direction = Vector3.right;
        }
        else
        {
            midBounds.extents = new Vector3(smallestAxis / 2, biggestAxis / 2 - smallestAxis, 0);
            direction = Vector3.up;
        }

        CombineInstance[] combine = new CombineInstance[3];

        combine[0] = new CombineInstance();
        combine[0].mesh = CreatePlane(midBounds);
        combine[0].transform = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
        combine[0].subMeshIndex = 0;

        combine[1] = new CombineInstance();
        combine[1].mesh = CreatePlane(endBounds);
        combine[1].transform = Matrix4x4.TRS(direction * (biggestAxis - smallestAxis)/2, Quaternion.identity, Vector3.one);

        combine[2] = new CombineInstance();
        combine[2].mesh = CreatePlane(endBounds);
        combine[2].transform = Matrix4x4.TRS(-direction * (biggestAxis - smallestAxis) / 2, Quaternion.identity, Vector3.one);

        // Passing false for merging keeps each piece as its own submesh, so each takes a separate
        // material. Passing true applies the offsets set in each transform.
        mesh.CombineMeshes(combine, false, true);

        return mesh;
    }

    Mesh CreatePlane(Bounds bounds)
    {
        Mesh mesh = new Mesh();
        Vector3[] vertices = new Vector3[4];
        Vector2[] uv = new Vector2[4];

        float biggestAxis = bounds.size.x > bounds.size.y ? bounds.size.x : bounds.size.y;
        float smallestAxis = bounds.size.x > bounds.size.y ? bounds.size.y : bounds.size.x;

        vertices[0] = new Vector3(-bounds.extents.x, -bounds.extents.y, 0);
        vertices[1] = new Vector3(-bounds.extents.x, bounds.extents.y, 0);
        vertices[2] = new Vector3(bounds.extents.x, -bounds.extents.y, 0);
        vertices[3] = new Vector3(bounds.extents.x, bounds.extents.y, 0);

        // The texture repeats floor(long/short) times along the long side: 5 times on a 10x2 quad
        // and once on a 2x2 cap. On tall quads the u coordinate runs up the height.
        if (biggestAxis == bounds.size.x)
        {
            uv[0] = new Vector2(0.0f, 0.0f);
            uv[1] = new Vector2(0.0f, 1.0f);
            uv[2] = new Vector2(Mathf.Floor(biggestAxis / smallestAxis), 0.0f);
            uv[3] = new Vector2(Mathf.Floor(biggestAxis / smallestAxis), 1.0f);
        }
        else
        {
            uv[0] = new Vector2(0.0f, 0.0f);
            uv[1] = new Vector2(Mathf.Floor(biggestAxis / smallestAxis), 0.0f);
            uv[2] = new Vector2(0.0f, 1.0f);
            uv[3] = new Vector2(Mathf.Floor(biggestAxis / smallestAxis), 1.0f);
        }

        mesh.vertices = vertices;
        mesh.uv = uv;
        // Two triangles, (1,3,0) and (3,2,0), together cover the quad.
        mesh.triangles = new int[6] { 1, 3, 0, 3, 2, 0 };

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        return mesh;
    }
}
