/// <summary>
/// Asked by the iso camera whether the player may drag it now.
/// </summary>
public delegate bool IsoCameraDraggable();
