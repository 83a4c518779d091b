/// <summary>
/// Get hands out an object and Return takes it back.
/// </summary>
public interface IPool<T>
{
	T Get ();

	void Return (T _object);
}
