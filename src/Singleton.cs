/// <summary>
/// Plain C# singleton for classes that are not components: the first read of Instance creates
/// the one object with its parameterless constructor.
/// </summary>
public class Singleton<T> where T : class, new() {

    private static T _instance;

    public static T Instance {
        get {
            if (_instance == null)
                _instance = new T();
            return _instance;
        }
    }
}
