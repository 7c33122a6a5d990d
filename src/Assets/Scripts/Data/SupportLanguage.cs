/// <summary>
/// Lists eight languages, from kEnglish through kPortuguese.
/// </summary>
public enum SupportLanguage
{
	kEnglish,
	kKorean,
	kChineseCn,
	kRussian,
	kFrench,
	kDutch,
	kSpanish,
	kPortuguese,
}
