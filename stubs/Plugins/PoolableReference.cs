// Stand-in for Audio Toolkit's PoolableReference<T>: holds an AudioObject until it goes back to the audio pool.
public class PoolableReference<T> where T : AudioObject
{
	T item;

	public PoolableReference(T _item)
	{
		item = _item;
	}

	public T Get()
	{
		return item != null && !item.pooled ? item : null;
	}
}
