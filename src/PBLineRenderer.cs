/*
 * Draws one straight textured line between two 2D points as a four-vertex quad mesh, issued each
 * frame with Graphics.DrawMesh rather than through a renderer component. The property setters and
 * the SetPosition/SetWidth calls map their input, store it and call updateMesh. updateMesh
 * rewrites only the parts of the quad whose inputs changed. The quad lies along local +Y from the
 * origin and is placed by a position at the start point and a rotation toward the end point.
 * Update scrolls the material's texture offset, runs an optional alpha fade and draws.
 */
using UnityEngine;

public class PBLineRenderer : MonoBehaviour 
{
	public float lineScale = 1.0f;
	public Vector2 lineOffset = Vector2.zero;
	
	public Material initialMat;
	public float zDepth;
	
	public float horizontalOffsetAdjust;
	public float verticalOffsetAdjust;

	private Material _thisMaterial;
	private Mesh mesh;
	
	private Vector3 position;
	private Quaternion rotation;
	
	/// <summary>
	/// Starts at -1 so the first updateMesh after Awake assigns lineWidth sees a change and writes
	/// the quad's x extents.
	/// </summary>
	private float lastLineWidth = -1;
	private float _lineWidth;
	public Vector2 _lineStart;
	public Vector2 _lineEnd;
	
	private float _wrapSize;
	private float lastWrapSize;
	
	/// <summary>
	/// These cached values let updateMesh skip the endpoint and UV work when nothing moved.
	/// </summary>
	private Vector2 lastLineEnd = Vector2.zero;
	private Vector2 lastLineStart = Vector2.zero;
	
	private float elapsedTime;
	public float baseAlpha;
	public float _fadeOutTime;

	    public Vector2 lineStart {
	        get {
	            return _lineStart;
    	    }
			set {
				// Input is mapped before storing: with lineScale 2 and lineOffset (1,0), the point
				// (3,4) is stored as (7,8), and the getter returns the mapped value.
				_lineStart = value * lineScale + lineOffset;
				updateMesh();
			}
		}
		
		public Vector2 lineEnd {
			get {
				return _lineEnd;
			}
			set {
				_lineEnd = value * lineScale + lineOffset;
				updateMesh();
			}
		}
		
		public float lineWidth {
			get {
				return _lineWidth;
    	    }
			set {
				_lineWidth = value * lineScale;
				updateMesh();
			}
		}
		
		public Material material {
			get { 
				return _thisMaterial;
			}
			set {
				// Stores a copy of the assigned material, so fading and texture scrolling change
				// only this line and not the source asset.
				_thisMaterial = new Material(value);
			}
		}
		
		public float wrapSize {
			get {
				return _wrapSize;
			}
			set {
				_wrapSize = value;
				updateMesh();
			}
		}
		
		public float fadeOutTime {
			get { 
				return _fadeOutTime;
			}
			set {
				_fadeOutTime = value;
				if(value != 0)
				{
					// A nonzero time restarts the fade from the material's current alpha, so
					// material must already be set.
					elapsedTime = 0.0f;
					baseAlpha = _thisMaterial.color.a;
				}
				else
				{
					// Zero restores the alpha captured when the last fade started, unless that
					// alpha was zero.
					if(baseAlpha != 0)
						_thisMaterial.color = new Color(_thisMaterial.color.r, _thisMaterial.color.g, _thisMaterial.color.b, baseAlpha);
				}
			}
		}

	void Awake()
	{
		//create the base ribbon
		//vertices
		//long axis is Y axis because its easier to work rotationally, no big deal, just the axis we use for texture wrapping
		//|	0	 3 |
		//|		   |
		//|   1	 2 |
		if(wrapSize==0)
			wrapSize = 25.0f;
		mesh = new Mesh();
		mesh.vertices = new Vector3[]{new Vector3(-0.25f*10, 0, 0),
									new Vector3(-0.25f*10, 10f*10, 0),
									new Vector3(0.25f*10, 10f*10, 0),
									new Vector3(0.25f*10, 0, 0)};
		//uv
		mesh.uv = new Vector2[] {new Vector2(0,0),
								 new Vector2(0,1),
								 new Vector2(1,1),
								 new Vector2(1,0)};
		//triangles
		mesh.triangles = new int[]{0,1,2,0,2,3};
		mesh.normals = new Vector3[]{new Vector3(0,0,-1),
									 new Vector3(0,0,-1),
									 new Vector3(0,0,-1),
									 new Vector3(0,0,-1)};

		position = Vector2.zero;
		rotation = Quaternion.identity;
		lineWidth = 1;
		if(initialMat != null)
		{
			material = initialMat;
		}
		if(material != null)
			baseAlpha = material.color.a;
		updateMesh();
	}
		
		public void SetPosition(int index, Vector3 position)
		{
			Vector2 pos = new Vector2(position.x, position.y);
			// One depth serves the whole line; it is applied the next time updateMesh recomputes
			// the position.
			zDepth = position.z;
			
			if (index == 0)
				lineStart = pos;
			else if(index == 1)
				lineEnd = pos;
			else
				Debug.Log("Only supports two vertices right now");		
		}

		public void SetWidth(float w1, float w2)
		{
			//for now we dont support changing width along the lenght of the line, just set width
			lineWidth = w1;
		}
		
		public void SetVertexCount(int length)
		{
			if (length != 2)
				Debug.Log("Only suppports two verticies");
		}
		
		public void SetColors(Color start, Color end)
		{
		}
		
	public void updateMesh () 
    {
        // Setters can run before Awake builds the quad, so a missing mesh is a no-op.
        if (mesh == null) {return;}
		Vector3 [] verts = mesh.vertices;
		Vector2 [] uvs = mesh.uv;
		//width
		if(_lineWidth != lastLineWidth)
		{
			float halfWidth = _lineWidth*0.5f;
			verts[0].x = -halfWidth;
			verts[1].x = -halfWidth;
			verts[2].x = halfWidth;
			verts[3].x = halfWidth;
			lastLineWidth = lineWidth;
		}
		//end points
		if(_lineStart != lastLineStart || _lineEnd != lastLineEnd || _wrapSize != lastWrapSize)
		{
			position = new Vector3(_lineStart.x,_lineStart.y, zDepth);
			lastLineStart = _lineStart;
			lastLineEnd = _lineEnd;
			Vector2 dir = (lastLineEnd)-(lastLineStart);
			float lineLength = dir.magnitude;
			// Angle that turns local +Y onto dir about Z: for dir (1,0), Atan2(-1,0) is -90
			// degrees, and rotating +Y by -90 degrees gives +X.
			float dirAngle = Mathf.Atan2(-dir.x, dir.y);
			rotation = Quaternion.Euler(0,0,dirAngle*Mathf.Rad2Deg);
			verts[1].y = lineLength;
			verts[2].y = lineLength;
			if(_wrapSize > 0)
			{
				// V runs from 0 at the start to length/wrapSize at the end, so length 50 with
				// wrapSize 25 gives V = 2 and the texture repeats twice.
				float uvY = lineLength/_wrapSize;
				uvs[1].y = uvY;
				uvs[2].y = uvY;
				lastWrapSize = _wrapSize;
			}
		}
		
		mesh.uv = uvs;
		mesh.vertices = verts;
	}

	void Update()
	{
		if(horizontalOffsetAdjust != 0 || verticalOffsetAdjust != 0)
		{
			Vector2 offset = _thisMaterial.mainTextureOffset;
			// Scaling by deltaTime makes the scroll speed units per second, independent of frame
			// rate.
			offset += new Vector2(horizontalOffsetAdjust*Time.deltaTime, verticalOffsetAdjust*Time.deltaTime);
			_thisMaterial.mainTextureOffset = offset;
		}
		
		if(fadeOutTime > 0.0f && elapsedTime <= fadeOutTime)
		{
			elapsedTime += Time.deltaTime;
			Color color = _thisMaterial.color;
			// Lerp clamps t to 1, so the step that pushes elapsedTime past fadeOutTime leaves
			// alpha at 0 and the fade stops.
			color.a = Mathf.Lerp(baseAlpha, 0, elapsedTime/fadeOutTime);
			_thisMaterial.color = color;
		}
		if(mesh != null)
		    Graphics.DrawMesh(mesh, position, rotation,_thisMaterial, gameObject.layer);
	}
}
