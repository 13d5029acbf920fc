/*
 * Drives per-state callbacks for any enum through reflection. At construction, for each enum
 * member X, it looks up methods named Begin_X, Update_X and End_X on the owner object and stores
 * any it finds as delegates. SetState runs the old state's End_ method and then the new state's
 * Begin_ method. Update runs the current state's Update_ method each time the owner calls it.
 */
using UnityEngine;
using System;
using System.Reflection;

public class StateMachine<T> where T : struct, IConvertible
{
	private Action[] StartState;
	private Action[] UpdateState;
	private Action[] EndState;
	
	private object stateClass;

    bool isInitialized;

	public StateMachine(object className)
	{
		if (!typeof(T).IsEnum)
		{
			throw new ArgumentException("T must be an enumerated type");
		}
		
		stateClass = className;
		
		CreateDelegate();
	}

	~StateMachine()
	{
		for (int index = 0; index < StartState.Length; index++)
		{
			StartState[index] = null;
			UpdateState[index] = null;
			EndState[index] = null;
		}
	}

	public T oldState
	{
		get;
		private set;
	}

	public T currentState
	{
		get;
		private set;
	}

	public T newState
	{
		get;
		private set;
	}

	public void SetState(T state, bool forceUpdate = false)
	{
		if (!typeof(T).IsEnum)
		{
			throw new ArgumentException("T must be an enumerated type");
		}
		
		// States are used as array indexes, so the enum values must run 0, 1, 2 and onward in
		// declaration order.
		int i = (int) (IConvertible) state; 
		
		// Re-entering the current or pending state is ignored except on the very first call.
		// currentState starts at the zero value, so SetState(ShowLogo) with ShowLogo = 0 still
		// runs Begin_ShowLogo once, and End_ is skipped.
		if ((int) (IConvertible) currentState == i || (int) (IConvertible) newState == i)
		{
			if(isInitialized)
			{
				return;
			}
		}
		
		int j = (int) (IConvertible) currentState; 
		
		newState = state;
		
		if (EndState[j] != null && isInitialized == true)
		{
			EndState[j](); 
		}
		
		isInitialized = true;
		
		oldState = currentState;
		currentState = state;
		
		if (StartState[i] != null)
		{
			StartState[i](); 
		}

		if (forceUpdate && UpdateState[i] != null)
		{
			UpdateState[i](); 
		}
	}
	
	private void CreateDelegate()
	{
		string[] stateNames = Enum.GetNames(typeof(T));

		Array.Resize(ref StartState, stateNames.Length); 
		Array.Resize(ref UpdateState, stateNames.Length);
		Array.Resize(ref EndState, stateNames.Length);
		
		for (int i = 0; i < stateNames.Length; i++)
		{
			StartState[i] = ConfigureDelegate("Begin_" + stateNames[i]);
			UpdateState[i] = ConfigureDelegate("Update_" + stateNames[i]);
			EndState[i] = ConfigureDelegate("End_" + stateNames[i]);
		}
	}
	
	private Action ConfigureDelegate(string functionName)
	{
		// Private and protected methods are included, so state methods need not be public. Missing
		// names simply leave a null slot.
		MethodInfo method = stateClass.GetType().GetMethod(functionName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod);
		
		if (method != null)
		{
			return (Action)Delegate.CreateDelegate(typeof(Action), stateClass, functionName);
		}
		
		return null;
	}
	
	public void Update()
	{
		int i = (int) (IConvertible) currentState; 

		if (UpdateState[i] != null)
		{
			UpdateState[i](); 
		}
	}
}
