// Stand-in for NGUI (outside code): UISpriteData, the name and rectangle of one sprite in an atlas.
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;

	public void CopyFrom(UISpriteData sd)
	{
		if (sd == null)
		{
			return;
		}
		name = sd.name;
		x = sd.x;
		y = sd.y;
		width = sd.width;
		height = sd.height;
	}
}
