// States of the pet wolf (Pet_Wolf); the first is the one a new creature starts in.
public enum PET_WOLF
{
    Idle,
    Walking,
    Chasing_Player,
    Chasing_Target,
    Attack,
    Attack_Idle,
    Death
}
