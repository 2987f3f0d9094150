/// <summary>
/// Names three hit-test purposes: tooltip, context menu and left click.
/// </summary>
internal enum HitTestKind
{
	Tooltip,
	ContextMenu,
	LeftClick
}
