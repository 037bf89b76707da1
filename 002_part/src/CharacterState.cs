// States of a player or prey animal (ThirdPersonController, Weak_Animals); the first is the one a new creature starts in.
public enum CharacterState
{
    Idle,
    Walking,
    Running,
    Jumping,
    Attack,
    Eating,
    howl,
    Death
}
