/// <summary>
/// Object that advances its state by a float time step dt on each update call.
/// </summary>
public interface IUpdateableObject
{
	void OnUpdate(float dt);
}
