// The "from any state" of a transition: a transition whose from-state is "StateAny" applies in every state.
public class StateAny : LbState
{
}
