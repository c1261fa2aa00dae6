/// <summary>
/// Property bag of render values kept in WMData under string keys. Element.render fills it and
/// applyRenderable writes it to the transform; ButtonBase tweens name these same keys.
/// </summary>
public class Renderable : WMData
{
	/// <summary>
	/// Sets every key up front: unit scale, zero rotation, full alpha and visible.
	/// </summary>
	public Renderable ()
	{
		x = 0;
		y = 0;
		z = 0;
		scaleX = 1;
		scaleY = 1;
		scaleZ = 1;
		width = 0;
		height = 0;
		rotationX = 0;
		rotationY = 0;
		rotationZ = 0;
		alpha = 1;
		visible = true;
	}

	public float x
	{
		get{ return getFloat("x"); }
		set{ setFloat("x", value); }
	}
	 
	/// <summary>
	/// y is logical and points down, since Element negates it when writing the transform.
	/// </summary>
	public float y
	{
		get{ return getFloat("y"); }
		set{ setFloat("y", value); }
	}
	
	public float z
	{
		get{ return getFloat("z"); }
		set{ setFloat("z", value); }
	}
	
	public float scaleX
	{
		get{ return getFloat("scaleX"); }
		set{ setFloat("scaleX", value); }
	}

	public float scaleY
	{
		get{ return getFloat("scaleY"); }
		set{ setFloat("scaleY", value); }
	}

	public float scaleZ
	{
		get{ return getFloat("scaleZ"); }
		set{ setFloat("scaleZ", value); }
	}

	public float width
	{
		get{ return getFloat("width"); }
		set{ setFloat("width", value); }
	}

	public float height
	{
		get{ return getFloat("height"); }
		set{ setFloat("height", value); }
	}

	public float rotationX
	{
		get{ return getFloat("rotationX"); }
		set{ setFloat("rotationX", value); }
	}

	public float rotationY
	{
		get{ return getFloat("rotationY"); }
		set{ setFloat("rotationY", value); }
	}

	public float rotationZ
	{
		get{ return getFloat("rotationZ"); }
		set{ setFloat("rotationZ", value); }
	}
	
	/// <summary>
	/// alpha only reaches the screen through subclasses such as SpriteElement.
	/// </summary>
	public float alpha
	{
		get{ return getFloat("alpha"); }
		set{ setFloat("alpha", value); }
	}
	
	public bool visible
	{
		get{ return getBool("visible"); }
		set{ setBool("visible", value); }
	}
}
