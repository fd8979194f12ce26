/*
 * Keeps the translation service passed to its constructor, and throws ArgumentNullException when
 * that service is null.
 */
using ElbeRix.Portal.TranslationEngine;
using System;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Services
{
    public class TableExcelService
    {
        private readonly ITranslationService _translationService;
        public TableExcelService(ITranslationService translationService)
        {
            _translationService = translationService ?? throw new ArgumentNullException(nameof(translationService));
        }
    }
}
