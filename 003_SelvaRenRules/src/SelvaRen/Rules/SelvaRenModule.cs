using System.Linq;
using Autofac;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Parsers;
using SelvaRen.Rules.Validators;
using Module = Autofac.Module;

namespace SelvaRen.Rules
{
    /// <summary>
    /// The program's own registrations: the MicroStation services, the rules with their
    /// validators, parsers and factories, the rule-set stores and the processing queue.
    /// </summary>
    public class SelvaRenModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterAssemblyTypes(typeof(DesignFileService).Assembly)
                .Where(t => t.Namespace == typeof(DesignFileService).Namespace)
                .AsImplementedInterfaces();

            var rulesAssembly = typeof(RuleBase).Assembly;
            builder.RegisterAssemblyTypes(rulesAssembly)
                .Where(t => t.Namespace == typeof(IValidator).Namespace || t.Namespace == typeof(IPatternParser).Namespace)
                .AsImplementedInterfaces();
            builder.RegisterTypes(rulesAssembly.GetTypes().Where(t => !t.IsAbstract && typeof(RuleBase).IsAssignableFrom(t)).ToArray());

            builder.RegisterType<ReportFindingFactory>().As<IReportFindingFactory>().SingleInstance();
            builder.RegisterType<RuleFactory>().As<IRuleFactory>().SingleInstance();
        }
    }
}
