using UnityEngine;
using System.Collections.Generic;

public static class MiscMethods
{
	public enum Axis { x, y }

	public static string PingAddress = "127.0.0.1";

	public static Ping ping()
	{
		return new Ping(PingAddress);
	}

	//The world point under the mouse on the z = 0 plane.
	public static Vector3 WorldMousePos()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		Vector3 point = ray.origin;
		if(ray.direction.z != 0)
			point = ray.GetPoint(-ray.origin.z / ray.direction.z);
		point.z = 0;
		return point;
	}

	//x and y are fractions of the screen's width and height; width and height are both
	//fractions of the given axis' length so the picture keeps its shape.
	public static Rect ScreenPercentageToPixels(Rect r, Axis axis)
	{
		float length = (axis == Axis.x) ? Screen.width : Screen.height;
		return new Rect(r.x*Screen.width, r.y*Screen.height, r.width*length, r.height*length);
	}

	public static Mesh CreatePlane()
	{
		return CreatePlane(new Vector2(1, 1));
	}

	public static Mesh CreatePlane(Vector2 size)
	{
		float w = size.x/2, h = size.y/2;
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[4]{new Vector3(-w,-h,0), new Vector3(-w,h,0), new Vector3(w,-h,0), new Vector3(w,h,0)};
		mesh.uv = new Vector2[4]{new Vector2(0,0), new Vector2(0,1), new Vector2(1,0), new Vector2(1,1)};
		mesh.triangles = new int[6]{0,1,2, 2,1,3};
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}

	//Breaks the text at spaces into lines no longer than lineWidth (longer words are cut),
	//keeping at most maxLines lines.
	public static string WordWrap(string text, int lineWidth, int maxLines)
	{
		if(string.IsNullOrEmpty(text) || maxLines < 1)
			return string.Empty;
		if(lineWidth < 1)
			lineWidth = 1;

		List<string> lines = new List<string>();
		string line = string.Empty;
		foreach(string paragraph in text.Split('\n'))
		{
			foreach(string word in paragraph.Split(new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries))
			{
				for(int i = 0; i < word.Length; i += lineWidth)
				{
					string piece = word.Substring(i, Mathf.Min(lineWidth, word.Length - i));
					if(line.Length == 0)
						line = piece;
					else if(line.Length + 1 + piece.Length <= lineWidth)
						line += " " + piece;
					else
					{
						lines.Add(line);
						line = piece;
					}
				}
			}
			lines.Add(line);
			line = string.Empty;
		}
		if(lines.Count > maxLines)
			lines.RemoveRange(maxLines, lines.Count - maxLines);
		return string.Join("\n", lines.ToArray());
	}

	//The rect as the vector (x, y, width, height) multiplied by the matrix.
	public static Rect MatrixMultRect(Matrix4x4 m, Rect r)
	{
		Vector4 v = m * new Vector4(r.x, r.y, r.width, r.height);
		return new Rect(v.x, v.y, v.z, v.w);
	}
}
