/// <summary>
/// Declares cloud storage of save data as string text: load returns it, save takes it.
/// </summary>
public interface CCCloudSave {
        string load();
        void save(string json);
}
