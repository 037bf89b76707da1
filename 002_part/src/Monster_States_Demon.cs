// States of the Demon boss (Attack_Animals_Demon); the first is the one a new creature starts in.
public enum Monster_States_Demon
{
    Idle,
    Walking,
    Chasing,
    Attack,
    Flame,
    End_Flame,
    Jump_Attack,
    Jump_Attack_End,
    Running_Attack_Ready,
    Running_Attack,
    Fireball,
    Death
}
