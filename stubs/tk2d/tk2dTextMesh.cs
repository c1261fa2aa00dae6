// Stand-in for 2D Toolkit's tk2dTextMesh: keeps the text and its layout settings; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public TextAnchor anchor = TextAnchor.LowerLeft;
	public bool formatting;
	public int wordWrapWidth;
	public int SortingOrder;
	public float LineSpacing;

	public void Commit() { }
}
