/// <summary>
/// The kind of value a save key names (PlayerSave.has_key / delete_key).
/// </summary>
public enum SaveKeyType
{
	Other,
	BitArray,
	Vector3,
	Transform,
	Position,
	Rotation,
	Scale,
}
