/*
 * Fills a pooled table with one RoomPreview per room, and each preview sets itself up from its
 * room.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class RoomNavigator:MonoBehaviour{
	[SerializeField]
	private SAPooledUITable grid;
	[SerializeField]
	private RoomPreview roomPreviewPrefab;

	void Awake(){
		// Falls back to a table on this same object.
		if(!grid)
			grid=GetComponent<SAPooledUITable>();
	}

	public void Setup(IList<SpaceshipRoom> rooms){
		grid.Populate<RoomPreview, SpaceshipRoom>(roomPreviewPrefab, rooms, (RoomPreview preview, SpaceshipRoom room)=>{
			preview.Setup(room);
		});
	}
}
