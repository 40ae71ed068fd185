/*
 * An Autofac module that wires up the program. It scans by namespace for the implementations
 * beside DesignFileService and for the validator and parser types, registering each under every
 * interface it implements. It registers every concrete RuleBase subclass under its own type. The
 * remaining services are named one by one as singletons. The cloud client is built by a lambda
 * from a new HttpClient and a base URL taken from an environment variable or a default.
 */
using System;
using System.Linq;
using System.Net.Http;
using Autofac;
using SelvaRen.Cloud.Infrastructure;
using SelvaRen.Licensing;
using SelvaRen.Licensing.Configuration;
using SelvaRen.Logging;
using SelvaRen.Microstation.Services;
using SelvaRen.Processor.Services;
using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Parsers;
using SelvaRen.Rules.Services;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Formatters;
using SelvaRen.Shared.Services;
using SelvaRen.Shared.Wrappers;
using Module = Autofac.Module;

namespace SelvaRen.Rules
{
    /// <summary>
    /// The program's own registrations: the MicroStation services, the rules with their
    /// validators, parsers and factories, the rule-set stores and the processing queue.
    /// </summary>
    public class SelvaRenModule : Module
    {
        /// <summary>The environment variable that points the program at the cloud rule-set service.</summary>
        public const string CloudUrlVariable = "SELVAREN_CLOUD_URL";

        /// <summary>Where the cloud rule-set service is when no setting says otherwise: the stand-in on this machine.</summary>
        public const string DefaultCloudUrl = "http://localhost:5180/";

        protected override void Load(ContainerBuilder builder)
        {
            // Namespace is compared exactly, so types in a child namespace are not picked up. With
            // no lifetime given, Autofac creates a new instance for each resolve.
            builder.RegisterAssemblyTypes(typeof(DesignFileService).Assembly)
                .Where(t => t.Namespace == typeof(DesignFileService).Namespace)
                .AsImplementedInterfaces();

            var rulesAssembly = typeof(RuleBase).Assembly;
            builder.RegisterAssemblyTypes(rulesAssembly)
                .Where(t => t.Namespace == typeof(IValidator).Namespace || t.Namespace == typeof(IPatternParser).Namespace)
                .AsImplementedInterfaces();
            // Rules are registered as themselves, not as RuleBase, so they are resolved by
            // concrete type; the IsAbstract test leaves out abstract bases. GetTypes throws
            // ReflectionTypeLoadException if any type in the assembly cannot be loaded.
            builder.RegisterTypes(rulesAssembly.GetTypes().Where(t => !t.IsAbstract && typeof(RuleBase).IsAssignableFrom(t)).ToArray());

            // With SingleInstance there is one shared instance for the container's lifetime,
            // created on the first resolve.
            builder.RegisterType<ReportFindingFactory>().As<IReportFindingFactory>().SingleInstance();
            builder.RegisterType<RuleFactory>().As<IRuleFactory>().SingleInstance();

            builder.RegisterType<JsonConfiguration>().As<IJsonConfiguration>().SingleInstance();
            builder.RegisterType<ApiConfiguration>().As<IApiConfiguration>().SingleInstance();
            builder.RegisterType<SerializationService>().As<ISerializationService>().SingleInstance();
            builder.RegisterType<CryptoService>().As<ICryptoService>().SingleInstance();
            builder.RegisterType<SaltService>().As<ISaltService>().SingleInstance();
            builder.RegisterType<EnvironmentService>().As<IEnvironmentService>().SingleInstance();
            builder.RegisterType<FileSystemWrapper>().As<IFileSystemWrapper>().SingleInstance();
            builder.RegisterType<ExceptionFormatter>().As<IExceptionFormatter>().SingleInstance();
            builder.RegisterType<LoggingService>().As<ILoggingService>().SingleInstance();
            builder.RegisterType<LicenseConfiguration>().As<ILicenseConfiguration>().SingleInstance();
            builder.RegisterType<LicenseCheckerService>().As<ILicenseCheckerService>().SingleInstance();
            builder.RegisterType<ApiKeyStorageService>().As<IApiKeyStorageService>().SingleInstance();
            // Because of SingleInstance the lambda runs once, at the first resolve, so the
            // variable is read then and setting it later changes nothing. GetEnvironmentVariable
            // returns null when the variable is unset, which selects DefaultCloudUrl.
            builder.Register(_ => new CloudClientService(new HttpClient(),
                    Environment.GetEnvironmentVariable(CloudUrlVariable) ?? DefaultCloudUrl))
                .As<ICloudClientService>().SingleInstance();
            builder.RegisterType<CloudRuleSetService>().As<ICloudRuleSetService>().SingleInstance();
            builder.RegisterType<RuleConfigurationService>().As<IRuleConfigurationService>().SingleInstance();

            // As a singleton, every consumer shares one QueueItems collection and one
            // QueueStatusChanged event.
            builder.RegisterType<QueueService>().As<IQueueService>().SingleInstance();
        }
    }
}
