/*
 * Moves its object each frame along one of three kinds of path: a Bezier curve through PathPoints,
 * an orbit around EllipseCentre, or straight segments from point to point. Start builds
 * ClosedPathPoints by repeating the first point after the last, so a closed curve ends where it
 * began. Update does nothing while State.isPaused is set. Otherwise it picks the mode by checking
 * curved first, then ellipse, then whether any points exist.
 */
using UnityEngine;

public class PathFollowBehaviour : MonoBehaviour {
    public float Speed = 0.0f;
	
	public bool curved = false;
	public bool DrawPath = false;
	
	public Vector3[] PathPoints;
	private Vector3[] ClosedPathPoints;
	public bool Closed = true;	
	
	public bool ellipse = false;
	public Vector3 EllipseCentre;
	public float SemiMajorAxis;
	public float Eccentricity;
	public float AngleOffset;
	private float Angle;
	
	private int PathIndex = 0;
	public bool Reverse = false;
	
	// Bezier Stuff
	private float T;
	private float t;
	
	// Use this for initialization
	void Start () {
		// With points A, B, C the closed array is A, B, C, A, because the modulo wraps index 3
		// back to 0.
		if(PathPoints.Length > 0) {
			ClosedPathPoints = new Vector3[PathPoints.Length + 1];
			for(int i = 0; i < ClosedPathPoints.Length; i++) {
				ClosedPathPoints[i] = PathPoints[i%PathPoints.Length];
			}
		}	
	}
	
	/// <summary>
	/// Evaluates the curve by repeated interpolation. Each call lerps neighbouring points at t,
	/// which shrinks the array by one, and recurses until a single point is left. It needs at least
	/// two points.
	/// </summary>
	private Vector3 Bezier(Vector3[] points, float t){
		
		Vector3[] LerpedPoints = new Vector3[points.Length-1];
		for(int i = 0; i < LerpedPoints.Length; i++){
			LerpedPoints[i] = points[i+1]*t+points[i]*(1-t);
			if(DrawPath) {
				Debug.DrawLine(points[i+1],points[i]);
			}
		}
		if(LerpedPoints.Length == 1){
			return LerpedPoints[0];
		}
		
		return Bezier(LerpedPoints,t);
	}
	
	private Vector3 Ellipse(Vector3 Centre, float SMA, float Ecc, float Ang, float AngOffset) {
		// Polar ellipse radius measured from a focus, r = SMA(1-e²)/(1+e·cos Ang). For example,
		// SMA 10, e 0.5 and Ang 0 give 7.5.
		float Radius = SMA*(1-Ecc*Ecc)/(1+Ecc*Mathf.Cos(Ang));
		Matrix4x4 ROT = new Matrix4x4();
		ROT.m00 = Mathf.Cos(Ang+AngOffset*Mathf.PI);
        ROT.m01 = -Mathf.Sin(Ang+AngOffset*Mathf.PI);
        ROT.m10 = -ROT.m02;
        ROT.m11 = ROT.m00;
        return ROT.MultiplyVector(Vector3.up*Radius);
	}
	
	// Update is called once per frame
	void Update () {
		if (!State.isPaused)
		{
			if (curved)
			{
				T += Time.deltaTime * Speed;
				if (Closed)
				{
					transform.position = Bezier(ClosedPathPoints, t);
					// T grows without limit, and T % 1 restarts the curve each unit, so T 2.3
					// gives t 0.3.
					t = T % 1;
				}
				else
				{
					transform.position = Bezier(PathPoints, t);
					// This ping-pongs the parameter: T 1.4 gives 2 - 1.4 = 0.6, so an open curve
					// runs forward and then back.
					t = T % 2 < 1 ? T % 2 : 2 - T % 2;
				}
			}
			else if(ellipse) {
				transform.position = Ellipse(EllipseCentre, SemiMajorAxis, Eccentricity, Angle, AngleOffset)+EllipseCentre;
				// The step is divided by the squared distance from the centre, so the orbit sweeps
				// faster near the centre. A 0/0 step gives NaN, which the next line skips.
				float Change = Mathf.PI*Speed*(Reverse ? -1 : 1)*SemiMajorAxis*Time.deltaTime/(transform.position - EllipseCentre).sqrMagnitude;
				if(!float.IsNaN(Change)) Angle += Change;
			}
			else if (PathPoints.Length > 0)
			{
				Vector3 Direction = PathPoints[PathIndex] - transform.position;

				float DistSqr = Direction.sqrMagnitude;
				Direction.Normalize();

				transform.position += Direction * Speed * Time.deltaTime;

				// Moves on to the next point once the remaining squared distance is no more than
				// this frame's squared step.
				if (DistSqr <= (Direction * Speed * Time.deltaTime).sqrMagnitude)
				{
					if (Reverse)
					{
						PathIndex -= 1;
					}
					else
					{
						PathIndex += 1;
					}
				}

				if (Closed)
				{
					// Adding Length before the modulo wraps -1 to Length-1 and Length to 0.
					PathIndex = (PathIndex + PathPoints.Length) % PathPoints.Length;
				}
				else if (PathIndex == -1 || PathIndex == PathPoints.Length)
				{
					// Open paths bounce at the ends. With 4 points, index 4 flips Reverse and
					// becomes 2, so the end point isn't targeted twice in a row.
					Reverse = !Reverse; PathIndex += Reverse ? -2 : 2;
				}
			}
		}
	}
}
