/*
 * Mirrors one card payment transaction as a protobuf contract with 33 members. They cover how the
 * card was read, invoice and receipt details, status texts, terminal and schedule data, location,
 * photo and signature links, approval and acquirer ids, currency, cardholder, amounts and raw EMV
 * data.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using MinoNia.Shared.Enums;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class IBoxProTransactionItem
    {
        [ProtoMember(1)]
        public IBoxProPaymentInputType InputType { get; set; }

        [ProtoMember(2)]
        public string Invoice { get; set; }

        [ProtoMember(3)]
        public string InvoiceUrl { get; set; }

        [ProtoMember(4)]
        public bool IsNotCanceled { get; set; }

        [ProtoMember(5)]
        public bool IsReverse { get; set; }

        /// <summary>
        /// Latitude and Longitude are plain doubles, and nothing here checks their range.
        /// </summary>
        [ProtoMember(6)]
        public double Latitude { get; set; }

        [ProtoMember(7)]
        public double Longitude { get; set; }

        [ProtoMember(8)]
        public string Operation { get; set; }

        [ProtoMember(9)]
        public string PhotoUrl { get; set; }

        [ProtoMember(10)]
        public string ReceiptEmail { get; set; }

        [ProtoMember(11)]
        public string ReceiptPhone { get; set; }

        [ProtoMember(12)]
        public int ScheduleId { get; set; }

        [ProtoMember(13)]
        public int ScheduleStepID { get; set; }

        [ProtoMember(14)]
        public bool SignatureRequired { get; set; }

        [ProtoMember(15)]
        public string SignatureUrl { get; set; }

        [ProtoMember(16)]
        public string StateDisplay { get; set; }

        [ProtoMember(17)]
        public string Status { get; set; }

        [ProtoMember(18)]
        public string SubStateDisplay { get; set; }

        [ProtoMember(19)]
        public string TerminalName { get; set; }

        [ProtoMember(20)]
        public string ID { get; set; }

        [ProtoMember(21)]
        public bool HasPhoto { get; set; }

        [ProtoMember(22)]
        public bool HasSignature { get; set; }

        [ProtoMember(23)]
        public string AcquirerTranID { get; set; }

        [ProtoMember(24)]
        public string Description { get; set; }

        [ProtoMember(25)]
        public DateTime Date { get; set; }

        [ProtoMember(26)]
        public string CurrencyId { get; set; }

        [ProtoMember(27)]
        public string CardholderName { get; set; }

        /// <summary>
        /// Protobuf writes an empty list as nothing and leaves an absent list null, so an empty
        /// list comes back null after a round trip. EMVData behaves the same way.
        /// </summary>
        [ProtoMember(28)]
        public List<IBoxProPaymentInputType> CancelReturnTypes { get; set; }
        [ProtoMember(29)]
        public string AuxData { get; set; }

        [ProtoMember(30)]
        public string ApprovalCode { get; set; }

        /// <summary>
        /// AmountEff and Amount are doubles, unlike the decimal amounts in other DTOs, so binary
        /// rounding can show in fractional values.
        /// </summary>
        [ProtoMember(31)]
        public double AmountEff { get; set; }

        [ProtoMember(32)]
        public double Amount { get; set; }

        /// <summary>
        /// Holds string keys and values as received, and a Dictionary keeps one value per key.
        /// </summary>
        [ProtoMember(33)]
        public Dictionary<string, string> EMVData { get; set; }

    }
}
