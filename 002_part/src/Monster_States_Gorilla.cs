// States of the Gorilla and KingKong (Attack_Animals_Gorilla, _KingKong); the first is the one a new creature starts in.
public enum Monster_States_Gorilla
{
    Idle,
    Ready,
    Walking,
    Chasing,
    Attack,
    Eat_Chasing,
    Eating,
    Death
}
