/// <summary>
/// Declares one parameterless callback, CounterReady, for a listener to implement.
/// </summary>
public interface CCCounterListener {
	void CounterReady();
}
