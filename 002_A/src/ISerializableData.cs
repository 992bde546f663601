/// <summary>
/// Contract for saveable data: version upgrade, pre-save and post-load hooks, a modified flag and
/// an ID.
/// </summary>
public interface ISerializableData
{
	void UpdateVersion();

	void BeforeSave();

	void AfterLoad();

	void SetModified(bool modified);

	string GetDataId();
}
