// Stand-in for I2 Localization's TermData (one term's texts, one per language).
namespace I2.Loc
{
    public class TermData
    {
        public string Term;
        public string[] Languages;

        public string GetTranslation(int idx)
        {
            return idx >= 0 && idx < Languages.Length ? Languages[idx] : null;
        }
    }
}
