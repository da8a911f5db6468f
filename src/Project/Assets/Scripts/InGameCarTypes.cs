// Every car of the cars page, named as the translation terms name them; numbered from 1 as the missions ask for them.
public enum InGameCarTypes
{
	TaxiYellow = 1,
	TaxiGreen,
	TaxiPink,
	TaxiVanYellow,
	TaxiVanBlue,
	Minibus,
	LongCar,
	Limuzin,
	SportCarRed,
	SportCarOrange,
	SportCarPurple,
	Police,
	Swat,
	ArmorCar,
	Bus,
	BusBig,
	Truck,
	TroopCarGreen,
	TroopCarBrown,
	TroopCarGray,
	ApcGreen,
	ApcGray,
	TankGray,
	TankBrown
}
