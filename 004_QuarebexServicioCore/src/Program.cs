/*
 * Starts a WCF ServiceHost for ServicioCore with the endpoints its configuration defines. Before
 * opening it, it puts a TaskResultSurrogate on the data contract serializer of every operation of
 * every endpoint, so an operation that returns Task<T> is written as its T value. After Open it
 * prints each endpoint address and blocks the main thread, so the host serves until the process is
 * stopped.
 */
using System;
using System.CodeDom;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Threading.Tasks;

namespace Quarebex.Servicio.Core
{
    /// <summary>
    /// Hosts ServicioCore with the endpoint of App.config and runs until the process is stopped.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            using (ServiceHost host = new ServiceHost(typeof(ServicioCore)))
            {
                foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
                {
                    foreach (OperationDescription operation in endpoint.Contract.Operations)
                    {
                        DataContractSerializerOperationBehavior serializer = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                        if (serializer == null)
                        {
                            serializer = new DataContractSerializerOperationBehavior(operation);
                            operation.Behaviors.Add(serializer);
                        }
                        // The surrogate is set on a found and a newly added behavior alike;
                        // without the added behavior an operation lacking one would never use the
                        // surrogate.
                        serializer.DataContractSurrogate = new TaskResultSurrogate();
                    }
                }
                // The surrogates must be attached before Open, because the host builds its
                // dispatch runtime from the description when it opens.
                host.Open();
                foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
                {
                    Console.WriteLine("ServicioCore listening on " + endpoint.Address);
                }
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Mono's WCF writes an operation's Task&lt;T&gt; as the task object, whose read-only Result it
        /// leaves out unless T is a collection; this writes the finished task's Result in its place.
        /// </summary>
        private class TaskResultSurrogate : IDataContractSurrogate
        {
            public Type GetDataContractType(Type type)
            {
                // Maps the declared contract type, for example Task<Cliente> to Cliente; a
                // non-generic Task or any other type is left as it is.
                return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) ? type.GetGenericArguments()[0] : type;
            }

            public object GetObjectToSerialize(object obj, Type targetType)
            {
                // Reading Result blocks until the task ends and throws if it faulted, so a failed
                // operation fails while its reply is serialized; a non-generic Task has no Result
                // and passes through unchanged.
                return obj is Task task && obj.GetType().IsGenericType ? obj.GetType().GetProperty("Result").GetValue(task) : obj;
            }

            public object GetDeserializedObject(object obj, Type targetType) => obj;
            public object GetCustomDataToExport(MemberInfo memberInfo, Type dataContractType) => null;
            public object GetCustomDataToExport(Type clrType, Type dataContractType) => null;
            public void GetKnownCustomDataTypes(Collection<Type> customDataTypes) { }
            public Type GetReferencedTypeOnImport(string typeName, string typeNamespace, object customData) => null;
            public CodeTypeDeclaration ProcessImportedType(CodeTypeDeclaration typeDeclaration, CodeCompileUnit compileUnit) => typeDeclaration;
        }
    }
}
