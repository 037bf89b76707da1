// States of the Wyvern (Attack_Animals_Wyvern); the first is the one a new creature starts in.
public enum Monster_States_Wyvern
{
    Idle,
    Walking,
    Chasing,
    Attack,
    Legs_to_Air,
    Flying_Target,
    Flying_Attack,
    Legs_to_Landing,
    Death
}
