using Prinolin.Domain.Correction;
using Prinolin.Domain.Decision;
using Prinolin.Domain.Detection;
using Microsoft.Extensions.DependencyInjection;

namespace Prinolin.Domain;

/// <summary>
/// Domain-layer DI wiring. Registers all Domain services as singletons.
/// </summary>
public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddDomain(this IServiceCollection services)
    {
        services.AddSingleton<ILayoutRegistry, LayoutRegistry>();
        services.AddSingleton<ILanguageDetector, LanguageDetector>();
        services.AddSingleton<ICorrectionDecisionService, CorrectionDecisionService>();
        services.AddSingleton<ICorrectionPolicy, CorrectionPolicy>();
        return services;
    }
}
