/// <summary> Holder of one instance of T, kept in a static field by the class it belongs to. </summary>
public class SingletonObject<T> where T : class
{
	public T Instance { get; set; }
}
