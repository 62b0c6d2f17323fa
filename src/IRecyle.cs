/// <summary>
/// Scripts on a pooled object that must reset when the pool hands it out (Restart) and when it goes
/// back (Shutdown); RecycleGameObject finds them on its own object.
/// </summary>
public interface IRecyle
{
	void Restart();
	void Shutdown();
}
