// Stands in for the localization package's LanguageCode: the codes of the languages the game offers.
public enum LanguageCode
{
	EN, FR, ES, DE, IT, NL, ZH, JA, KO, RU, PL, PT, SV, DA, HU, SR, AR, RO, CS, BG
}
