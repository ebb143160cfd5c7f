namespace Ralratia.StateMachine
{
//-----------------------------------------------------------------------------------------------
// Type Name:		IFactory
// Purpose:			The Creation Factory interface used to retrieve and create new state instances.
// Comments:		All states must be returned from the corresponding factory instance.
//-----------------------------------------------------------------------------------------------
	public interface IFactory<T>
	{
		/// <summary>
		/// This returns the state instance for the given state key. It is the only source of
		/// states, and the parameters are passed to the state as given.
		/// </summary>
		IState<T> Transition(T state, params object[] parameters);
	}
}
