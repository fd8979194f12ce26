using System;
using ElbeRix.Portal.DAL.Repositories;

namespace ElbeRix.Portal.TranslationEngine
{
    /// <summary>The portal's translations of portlet texts, keyed like the plug-ins' "{Code}-{Field}" keys.</summary>
    public interface ITranslationService
    {
        /// <summary>The text of <paramref name="code"/> in <paramref name="languageCode"/>, or <paramref name="defaultText"/> when there is none.</summary>
        string Translate(string code, string languageCode, string defaultText);
    }

    /// <summary>Translations kept in the portal database's [Translation] table (Code, LanguageCode, Value).</summary>
    public class TranslationService : ITranslationService
    {
        private readonly PortalUnitOfWork unitOfWork;

        public TranslationService(PortalUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork ?? throw new ArgumentNullException(nameof(unitOfWork));
        }

        public string Translate(string code, string languageCode, string defaultText)
        {
            using (var command = unitOfWork.CreateCommand("SELECT Value FROM [Translation] WHERE Code = @p0 AND LanguageCode = @p1", code, languageCode))
            {
                var value = command.ExecuteScalar();
                return value == null || value == DBNull.Value ? defaultText : value.ToString();
            }
        }
    }
}
