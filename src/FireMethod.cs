/// <summary>
/// How a weapon reaches its target: an instant ray, a box in front of the user, or a projectile
/// that flies.
/// </summary>
public enum FireMethod
{
	RAYCAST,
	MELEE,
	PROJECTILE
}
