/// <summary>
/// Declares a singleton type through SA_Singleton that adds no members of its own.
/// </summary>
public class NativeSharing : SA_Singleton<NativeSharing>  {}
