namespace Ralratia.StateMachine
{
//-----------------------------------------------------------------------------------------------
// Type Name:		IState
// Purpose:			Defines a generic interface for states used in a state machine.
// Comments:		To customise your state instances just derive from this interface.
//-----------------------------------------------------------------------------------------------
	public interface IState<T>
	{
		/// <summary>
		/// This is the key that this state answers to. It is the same kind of key given to
		/// IFactory.Transition.
		/// </summary>
		T StateType {get;}
	//-------------------------------------------------------------------------------------------
	// Purpose:		Called once when the state has been entered for the first time.
	//-------------------------------------------------------------------------------------------
		void Enter();

	//-------------------------------------------------------------------------------------------
	// Purpose:		This is called every frame to allow the state to update itself.
	//-------------------------------------------------------------------------------------------
		void Update();

	//-------------------------------------------------------------------------------------------
	// Purpose:		Called once when the state has been exited.
	//-------------------------------------------------------------------------------------------
		void Exit();

	//-------------------------------------------------------------------------------------------
	// Purpose:		Called when a state is entered again, if it is expected to be different.
	//-------------------------------------------------------------------------------------------
		void Refresh(params object[] parameters);
	}
}
