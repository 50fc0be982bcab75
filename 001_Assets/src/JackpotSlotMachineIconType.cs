public enum JackpotSlotMachineIconType
{
  Invalid = 0,
  GoldBar = 1,
  Clover = 2,
  Plum = 3,
  Horseshoe = 4,
  Cherry = 5,
  Bell = 6,
  Seven = 7,
  Diamond = 8,
  DalraTec = 9,
  Wild = 10,
  FreeSpins = 11,
  LetterJ = 12,
  LetterA = 13,
  LetterC = 14,
  LetterK = 15,
  LetterP = 16,
  LetterO = 17,
  LetterT = 18,
  Double = 19,
  Nothing = 20
}
