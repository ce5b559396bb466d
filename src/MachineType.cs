public enum MachineType
{
	COIN_DOZER
}
