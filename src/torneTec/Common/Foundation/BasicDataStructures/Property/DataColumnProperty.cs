/*
 * Exposes one DataTable column as a property read and written per DataRow. The constructor wires
 * the getter, setter and settable check to the column, records its caption and the column itself
 * as additional information, and listens to the table's ColumnChanged event, so writes to this
 * column raise the property's change event. Two optional commit modes replace the transaction so
 * that ending a write either accepts the table's changes or first sends the whole DataSet through
 * a DataAdapter; Dispose detaches the event.
 */
using System;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
    using BasicDataStructureInterfaces;
    using BasicDataStructures.Containers;
    using BasicDataStructures.Transaction;
    using FundamentalTypes;

    using System.Data;
    using System.Data.Common;

    public class DataColumnProperty<T,R>
        : SimpleProperty<T,R>
    {
        private DataColumn m_DataColumn;

        /// <summary>
        /// Ending a write transaction accepts all pending changes of the column's table, marking
        /// its rows unchanged.
        /// </summary>
        public void SetCommitTableImmediately()
        {
            SetTransaction(new VoidFunctor<ITransaction,ITransactionInstance>(
                delegate(ITransaction t,ITransactionInstance ti)
            {
                m_DataColumn.Table.AcceptChanges();
            }));
        }

        /// <summary>
        /// Pushes the whole DataSet through the adapter and then accepts its changes; accepting
        /// first would leave the adapter no changes to write.
        /// </summary>
        public void SetCommitDataSetImmediately(DataAdapter dA)
        {
            SetTransaction(new VoidFunctor<ITransaction, ITransactionInstance>(
                delegate(ITransaction t, ITransactionInstance ti)
                {
                    DataSet dS = m_DataColumn.Table.DataSet;
                    dA.Update(dS);
                    dS.AcceptChanges();
                }));
        }

        public DataColumnProperty(DataColumn dC)
        {
            m_DataColumn = dC;

            ExtendedDictionary<string, object> additionalInformation = new ExtendedDictionary<string, object>();
            AdditionalInformationFunctor = new Functor<string, object>(additionalInformation.Apply);
            SetAdditionalInformationFunctor = new Functor<string, object, bool>(additionalInformation.Set);

            SetAdditionalInformation("Caption", dC.Caption);
            SetAdditionalInformation("RepresentedData", dC);

            SetGetterFunction(new Functor<T, R>(Apply));
            SetSetterFunction(new Functor<Pair<T, R>, bool>(Set));
            SetSettableFunction(new Functor<T, Bool3>(IsSettable));

            DataTable dT = m_DataColumn.Table;
            // A column not yet added to a table has no table to listen to, so no change events
            // will be raised for it.
            if (dT != null)
                dT.ColumnChanged += new DataColumnChangeEventHandler(ColumnChangedEventHandler);
        }

        private R Apply(T t)
        {
            // Non-row objects and DBNull both read as default(R); any other value is unboxed or
            // cast to R, which throws InvalidCastException when the stored type differs, for
            // example an int read with R as long.
            DataRow dR = t as DataRow;
            if (dR == null)
                return default(R);
            object o = dR[m_DataColumn];
            if (o == DBNull.Value)
                return default(R);
            return (R)o;
        }

        private bool Set(Pair<T, R> p)
        {
            if (m_DataColumn.ReadOnly)
                return false;
            DataRow dR = p.First as DataRow;
            if (dR == null)
                return false;
            // The assignment raises the table's ColumnChanged event, which the handler below turns
            // into a property change event.
            dR.BeginEdit();
            dR[m_DataColumn] = p.Second;
            dR.EndEdit();
            return true;
        }

        /// <summary>
        /// Gives only Bool3.False or Bool3.True, from the same checks Set makes before writing.
        /// </summary>
        private Bool3 IsSettable(T t)
        {
            DataRow dR = t as DataRow;
            if (dR == null)
                return Bool3.False;
            if (m_DataColumn.ReadOnly)
                return Bool3.False;
            return Bool3.True;
        }

        private ITransaction GetTransaction(VoidFunctor<ITransaction, ITransactionInstance> endWriteTransactionFunctor)
        {
            SimpleTransaction t = new SimpleTransaction();

            t.EndWriteTransactionFunctor = endWriteTransactionFunctor;

            return t;
        }
        /// <summary>
        /// Each call replaces the previous transaction, so the last commit mode set wins.
        /// </summary>
        private void SetTransaction(VoidFunctor<ITransaction, ITransactionInstance> endWriteTransactionFunctor)
        {
            ITransaction t = GetTransaction(endWriteTransactionFunctor);
            TransactionImplementation = t;
        }

        private void ColumnChangedEventHandler(object sender, DataColumnChangeEventArgs e)
        {
            // ColumnChanged fires for every column of the table, so changes to other columns are
            // ignored.
            if (!ReferenceEquals(e.Column, m_DataColumn))
                return;
            RaiseEvent((PropertyChangedEventArgs<T,R>)null);
        }

        public override void Dispose()
        {
            // The field is cleared first, so a second Dispose skips both unsubscribing and
            // base.Dispose.
            DataColumn dC = m_DataColumn;
            if (dC != null)
            {
                m_DataColumn = null;

                DataTable dT = dC.Table;
                if (dT != null)
                    dT.ColumnChanged-=new DataColumnChangeEventHandler(ColumnChangedEventHandler);

                base.Dispose();
            }
        }
    }
}
