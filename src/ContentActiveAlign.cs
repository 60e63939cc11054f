using UnityEngine;
using System;
using System.Collections.Generic;

// Must be attached to the parent container.
public class ContentActiveAlign : MonoBehaviour 
{
// List of children who can become active. They should not be positioned by anything else.
	public List<Transform> children = null;
// Vertical layout. True will layout children down, false will layout children to the right.
// Uses local position, and evenly distributes children around the origin. No rotation though.
	public bool Vertical = false;

// Calculated.	
	Vector3 mid = new Vector3();
// The total distance between the first and last element, used to layout the elements.	
	float size = 0;
	
	List<Transform> visibleChildren = new List<Transform>();

	// Use this for initialization
	void Start () 
	{
		if(children == null)
		{
			return;
		}
		// Spacing comes from the first two children, so at least two are needed; with fewer, mid
		// and size stay zero.
		children.RemoveAll( c => c == null );
		
		if(children.Count < 2)
		{
			return;
		}
		
		mid = Vector3.zero;
		foreach( Transform child in children)
		{
			if(!child)
			{
				continue;
			}
			mid += child.localPosition;
		}
		// mid is the average of the starting positions and becomes the centre of the layout.
		mid /= (float)(children.Count);
		
		// Expand mid
		if(Vertical)
		{
			size = Mathf.Abs(children[0].localPosition.y - children[1].localPosition.y);
		}
		else
		{
			size = Mathf.Abs(children[0].localPosition.x - children[1].localPosition.x);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(children == null) 
		{ 
			return; 
		}
		
		int visibleIndex = 0;
		bool anyChanged = false;
		for(int childIndex = 0, childrenMax = children.Count; childIndex < childrenMax; childIndex++)
		{
			Transform child = children[childIndex];
			if(child && child.gameObject.activeSelf)
			{
				if(visibleIndex < visibleChildren.Count)
				{
					if( child != visibleChildren[visibleIndex] )
					{
// Something switched!
						visibleChildren[visibleIndex] = child;
						anyChanged = true;
					}
				}
				else
				{
					visibleChildren.Add(child);
					anyChanged = true;
				}
				visibleIndex++;
			}
		}
		
		// Relayout only when the visible set or its order changed, so other code's positioning is
		// not fought every frame.
		if(anyChanged || visibleIndex != visibleChildren.Count)
		{
			if(visibleIndex < visibleChildren.Count)
			{
				visibleChildren.RemoveRange(visibleIndex, visibleChildren.Count - visibleIndex);
			}

			// Offset of the first item from mid; e.g. 3 visible with size 100 gives 100, so items
			// sit at +100, 0, -100 along the axis.
			float start = size * (visibleChildren.Count - 1.0f) * 0.5f;
			
			for(int visibleChildIndex = 0, visibleCount = visibleChildren.Count; visibleChildIndex < visibleCount; visibleChildIndex++)
			{
				Transform t = visibleChildren[visibleChildIndex];
				if(Vertical)
				{
					t.localPosition = mid + new Vector3( 0, start );
					start -= size;
				}
				else
				{
					t.localPosition = mid - new Vector3( start, 0 );
					start += size;
				}
			}
		}
	}
}
