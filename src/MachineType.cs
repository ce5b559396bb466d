public enum MachineType
{
	COIN_DOZER,
	CHIP_DOZER
}
